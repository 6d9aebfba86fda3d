/*
 * A thrown grenade. Ready resets physics, visuals and flags at a start point, and TryThrowToTarget
 * launches it on an arc toward a position and sets the detonation delay and attack value. The
 * first terrain collision starts a coroutine that waits the delay, plays sound and effect, swaps
 * the visible model for the explosion trigger, shakes the camera and returns the object to the
 * pool. Kills reported through TrySlowMotion add up toward a single slow motion, and
 * SetExploded(true) cuts the explosion window short.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Grenade : MonoBehaviour
{
    #region 壱: Member
    // 弐: Cache
    private Rigidbody _r;

    // 参: Resource
    public AudioClip explosion;
    /// <summary>
    /// Hidden at detonation while the explosion collider is shown.
    /// </summary>
    public GameObject goVisible;               // 비활성화- 활성화 됨.
    public GameObject goExplosionCollider;      // 스플래시 충돌체. 비활성화- 활성화 됨.
    public GameObject prefabExplosionEFX;

    // 伍: Property
    public float knockback = 4.2f;          // 폭발 지점으로부터 전달되는 범위
    public float force = 40f;               // 지면 등 등장 할 수 있는 Rigid Body에 전달되는 힘을 결정
    public float slowBeginTime = 0.3f;      // Slow Motion 시작 시간
    public float slowTime = 3f;             // Slow Motion이 지닌 시간
    /// <summary>
    /// With the default 1, the first kill report already starts slow motion.
    /// </summary>
    public int whenKillCount = 1;           // Kill 카운트가 이 숫자에 도달하면 Slow Motion이 시작됨

    // 六: Property
    public bool isTake { get; private set; }
    public float delayTime { get; private set; }
    public int atk { get; private set; }
    public bool isExploded { get; private set; }
    public int killCount { get; private set; }
    public bool isSlowMotioning { get; private set; }
    public bool isSentToCamera { get; private set; }
    #endregion

    // 伍: MonoBehaviour
    private void Awake()
    {
        // 기본 정보
        _r = GetComponent<Rigidbody>();
    }

    #region 六: Function
    /// <summary>
    /// 수류탄 상태 초기화
    /// </summary>
    /// <param name="thatSkillData"></param>
    /// <param name="beginPos"></param>
    public void Ready(SkillData thatSkillData, Vector3 beginPos)
    {
        _r.velocity = Vector3.zero;
        _r.angularVelocity = Vector3.zero;
        _r.inertiaTensorRotation = Quaternion.identity;

        _r.isKinematic = true;
        transform.position = beginPos;
        _r.isKinematic = false;

        goVisible.SetActive(true);
        goExplosionCollider.SetActive(false);
        killCount = 0;
        // Clearing both flags re-arms terrain detonation and restores the full explosion window
        // for this reuse.
        isExploded = false;
        isTake = false;
        this.isSlowMotioning = false;
        this.isSentToCamera = false;
    }

    // 주위에 있는 의미없는 몬스터 처단 용도
    public void TryThrowToTarget(Vector3 position, float vx, float thatDelayTime, int thatAtk)
    {
        // With horizontal speed vx the flight takes t = distX / vx, and vy is solved so the arc
        // reaches the target height after t under gravity. Example: distX 6 and vx 3 give t 2; a
        // target 1 unit lower with gravity -9.81 gives vy = (-1 + 19.62) / 2 = 9.31.
        float distX = Mathf.Abs(position.x - transform.position.x);
        float t = distX / vx;
        float vy = (position.y - transform.position.y + 0.5f * -Physics.gravity.y * t * t) / t;

        // The throw stays in the X-Y plane: a target at or left of the grenade gives -1, and the Z
        // component is 0.
        float dir = (position.x <= transform.position.x) ? -1 : 1;
        // An impulse changes velocity by force divided by mass, so vx and vy equal the launch
        // speeds only for a body of mass 1.
        _r.AddForce(vx * dir, vy, 0f, ForceMode.Impulse);

        // Adds a small random spin on every axis.
        _r.AddTorque(MT19937.Range(-1f, 1f), MT19937.Range(-1f, 1f), MT19937.Range(-1f, 1f));

        delayTime = thatDelayTime;
        atk = thatAtk;
    }

    public void SetExploded(bool flag)
    {
        this.isExploded = flag;
    }

    /// <summary>
    /// Property : killCount
    /// </summary>
    /// <param name="addedCount"></param>
    public void TrySlowMotion(int addedCount)
    {
        // Kills keep adding even after slow motion starts; isSlowMotioning keeps it to one tween
        // until Ready clears it.
        this.killCount += addedCount;

        if (!this.isSlowMotioning && (this.whenKillCount <= this.killCount))
        {
            this.isSlowMotioning = true;
            SceneLoader.TweenSlowMotion(this.slowBeginTime, 1f, this.slowTime);
        }
    }

    public void SetIsSentToCamera(bool flag)
    {
        this.isSentToCamera = flag;
    }
    #endregion

    #region Collider
    void OnCollisionEnter(Collision c)
    {
        // isTake is set as the coroutine begins, so later terrain contacts during the delay start
        // no second explosion.
        if (!isTake && c.transform.CompareTag("Terrain"))
        {
            StartCoroutine(BootstrapExplosion());
        }
    }

    private void OnTriggerEnter(Collider c)
    {
        GHelper.CollideGrenadeExplosion(this, c);
    }
    #endregion

    // 肆: Coroutine
    // 몬스터 Kinematic Retrial 오류로 인해 변경
    IEnumerator BootstrapExplosion()
    {
        this.isTake = true;

        // A delay of zero or less detonates in the same frame as the contact.
        if (0f < delayTime)
            yield return new WaitForSeconds(delayTime);

        SoundMarker sm = Singleton<GameMgr>.Instance.soundMgr.FindSourceCopy(explosion);
        SoundMgr.PlaySound(this.gameObject, sm, true);

        GameObject goEFX = Singleton<GameMgr>.Instance.reuseMgr.Use(prefabExplosionEFX, transform.position, Quaternion.identity);
        GHelper.PlayByParticleSystem(goEFX, Singleton<GameMgr>.Instance.parentMgr.etcParent);

        goVisible.SetActive(false);
        goExplosionCollider.SetActive(true);

        Singleton<GameMgr>.Instance.cameraMgr.DoAction(GameEnums.eThrowBaseGrenade);

        // The explosion collider stays active for at most four frames, fewer if SetExploded(true)
        // is called meanwhile, and then the object is returned to the pool.
        for (int i = 0; i < 4 && !isExploded; ++i)
        {
            yield return null;
        }
        Singleton<GameMgr>.Instance.reuseMgr.Disuse(this.gameObject);
        yield break;
    }
}
