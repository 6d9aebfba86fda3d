/*
 * Moves a bullet straight along its forward axis every physics step and returns it to the reuse
 * pool once it has ended or passed its range. Ready must be called on each reuse: it caches the
 * weapon and level data, rolls a speed bonus for multi-pellet weapons and makes a one-time
 * penetration roll. Trigger hits go to GHelper, and TryPenetrate decides whether the bullet
 * continues, recording passed objects so IsPenetrationTarget can recognise them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    #region 弐: Cache
    public WeaponRangeData wrd { get; private set; }
    public WeaponLv wlv { get; private set; }
    public HeroLv heroLv { get; private set; }
    #endregion

    #region 参: Property
    public bool isEnded { get; private set; }

    /// <summary>
    /// 관통탄 시 뚫고 나간 거리 확인
    /// </summary>
    public Vector3 oriPos { get; private set; }
    public float velocity { get; private set; }         // 총알 속도: CacheTransform.forward * _velocity * Time.deltaTime
    public float maxDist { get; private set; }
    public int ownerID { get; private set; }
    public bool isPenetration { get; private set; }

    private HashSet<int> penetrationList = new HashSet<int>();
    #endregion

    public void Ready(WeaponRangeData thatWrd, WeaponLv thatWlv, HeroLv thatHeroLv, int thatOwnerID)
    {
        // Ready되면 실행되도록
        isEnded = false;

        this.wrd = thatWrd;
        this.wlv = thatWlv;
        this.heroLv = thatHeroLv;
        this.ownerID = thatOwnerID;

        oriPos = transform.position;

        // Only for wrd.bullet above 1 is a random 0.3 to 3 extra factor added: with bulletVecloty
        // 100, velocity is 10 for a single bullet and between 13 and 40 per pellet.
        float bulletSpeedRate = (1 < wrd.bullet) ? MT19937.Range(0.3f, 3f) : 0f;   // if, like shotgun
        velocity = wrd.bulletVecloty * 0.1f * (1f + bulletSpeedRate);
        maxDist = wrd.range;

        int penetrationRandom = MT19937.Range(0, 100);
        // penRate works as a percentage against this roll; the result is only consulted by the
        // every-mode option in TryPenetrate.
        isPenetration = wrd.penRate >= penetrationRandom;
        // Cleared on reuse so objects passed in an earlier flight do not count for this one.
        penetrationList.Clear();
    }

    public bool IsPenetrationTarget(int objectID)
    {
        return this.penetrationList.Contains(objectID);
    }

    /// <summary>
    /// 벽과의 관통이 말이됨?
    /// </summary>
    /// <param name="c"></param>
    void OnTriggerEnter(Collider c)
    {
        if (!isEnded)
        {
            GHelper.CollidePlayerBullet(this, c);
        }
    }

    public bool TryPenetrate(int goID)
    {
        // Each-mode rolls again for every object hit, while every-mode reuses the roll made in
        // Ready; any other option or a failed roll ends the bullet.
        if (wrd.penOpt == GameEnums.ePenetrationEach)
        {
            int random = MT19937.Range(0, 100);
            if (random <= wrd.penRate)
            {
                penetrationList.Add(goID);
                return true;
            }
        }
        else if (wrd.penOpt == GameEnums.ePenetrationEvery && isPenetration)
        {
            penetrationList.Add(goID);
            return true;
        }

        // Once ended, further triggers are ignored and the next FixedUpdate returns the bullet to
        // the pool.
        isEnded = true;                        // OK
        return false;
    }

    private void FixedUpdate()
    {
        // Skips movement until Ready has supplied weapon data.
        if (wrd == null) return;

        transform.position += transform.forward * velocity * Time.fixedDeltaTime;

        // 비활성화/캐시 처리
        if (isEnded || (maxDist <= Vector3.Distance(transform.position, oriPos)))
        {
            Singleton<GameMgr>.Instance.reuseMgr.Disuse(this.gameObject);
            return;
        }
    }
}
