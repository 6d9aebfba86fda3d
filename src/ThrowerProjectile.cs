/*
 * A pooled thrown projectile whose life cycle is tracked in projectileStep. Ready places it and
 * resets its physics and step, then TryThrowToTarget launches it on an arc and marks a danger zone
 * on the terrain below the target. Its first terrain contact makes it kickable and removes the
 * zone, after which TryBeHit can kick it once. Disuse plays the explosion and returns it and any
 * zone to the reuse pool; ThrowerProjectileAttack calls Disuse on a qualifying trigger contact.
 */
using System;
using UnityEngine;

public class ThrowerProjectile : MonoBehaviour, IProjectile
{
    public int monsterDamage { get; private set; }
    public int characterDamage = 20;
    /// <summary>
    /// Fraction of the monster's HP used as monsterDamage.
    /// </summary>
    public float inverseAtkRate = 0.5f;

    public int throwingDir { get; private set; }
    public SkillData sd { get; private set; }
    public ThrowerProjectileAttack tpa { get; private set; }

    ProjectileStep projectileStep;

    public GameObject prefabExplosion;
    public GameObject prefabDangerZone;
    public GameObject goDangerZone { get; private set; }
    Rigidbody rigid;

    public AudioClip audioExplosion;

    public event Action<ThrowerProjectile> onDisable = (a) => { };
    public event Action<ThrowerProjectile> onChanged = (a) => { };

    
    // IProjectile 구현
    public Transform ownerTransform { get { return this.transform; } }
    public int ownerInstanceID { get { return this.gameObject.GetInstanceID(); } }

    public ProjectileStep ownerProjectileStep { get { return this.projectileStep; } }
    public GameEnums ownerGameEnum { get { return GameEnums.eThrowerProjectile; } }


    void Awake()
    {
        this.rigid = this.GetComponent<Rigidbody>();
        // Found among the children; Ready enables it again on each use.
        this.tpa = GetComponentInChildren<ThrowerProjectileAttack>();
    }

    void OnDisable()
    {
        if (null != this.onDisable)
            this.onDisable(this);
    }

    public void Ready(SkillData whichSkillData, Vector3 beginPos, int monsterHP)
    {
        goDangerZone = null;
        this.projectileStep = ProjectileStep.eProjectileHit;
        throwingDir = 0;
        tpa.gameObject.SetActive(true);

        this.sd = whichSkillData;
        // Rounded up: 75 HP at rate 0.5 gives 37.5, stored as 38.
        this.monsterDamage = Mathf.CeilToInt(monsterHP * inverseAtkRate);

        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        rigid.inertiaTensorRotation = Quaternion.identity;

        // The body is kinematic while the position is set, then dynamic again so that the coming
        // launch force moves it.
        rigid.isKinematic = true;
        this.transform.position = beginPos;
        rigid.isKinematic = false;
    }

    /// <summary>
    /// Solves the launch for a fixed horizontal speed vx. Flight time is horizontal distance over
    /// vx, and vy is the vertical speed that reaches the target height in that time under gravity.
    /// For 10 units at vx 5, t is 2 s; at equal heights with gravity −9.81, vy is 0.5 × 9.81 × 4 /
    /// 2 = 9.81. Movement stays in the x–y plane.
    /// </summary>
    public void TryThrowToTarget(Vector3 targetPosition, float vx)
    {
        float len = Mathf.Abs(targetPosition.x - this.transform.position.x);
        float t = len / vx;
        float vy = (targetPosition.y - this.transform.position.y +
                    0.5f * -Physics.gravity.y * t * t) / t;

        throwingDir = (targetPosition.x <= this.transform.position.x) ? -1 : 1;

        rigid.AddForce(vx * throwingDir, vy, 0f, ForceMode.VelocityChange);
        rigid.AddTorque(UnityEngine.Random.rotationUniform.eulerAngles);
        
        // 땅 아래 위험지대 생성
        RaycastHit[] rayhits = Physics.RaycastAll(targetPosition, Vector3.down, 1000);
        foreach (var hit in rayhits)
        {
            if (hit.transform.CompareTag("Terrain"))
            {
                goDangerZone = Singleton<GameMgr>.Instance
                    .reuseMgr
                    .Use(
                        this.prefabDangerZone,
                        hit.point,
                        Quaternion.identity);
                GHelper.PlayByParticleSystem(goDangerZone,
                    Singleton<GameMgr>.Instance.parentMgr.etcParent);
                break;
            }
        }
    }

    void OnCollisionEnter(Collision c)
    {
        if (c.transform.CompareTag("Terrain"))
        {
            // Only the first landing changes the step and notifies listeners. Later landings while
            // kickable just clear the zone, and a kicked projectile ignores terrain.
            if (ProjectileStep.eProjectileHit == this.projectileStep)
            {
                this.projectileStep = ProjectileStep.eProjectileKickable;
                DisuseDamageZone();

                if (null != this.onChanged)
                    this.onChanged(this);
            }
            else if (ProjectileStep.eProjectileKickable == this.projectileStep)
            {
                DisuseDamageZone();
            }
        }
    }

    /// <summary>
    /// Accepts a kick only in the kickable step, applying dir as an instant velocity change and
    /// notifying listeners; otherwise it returns false.
    /// </summary>
    public bool TryBeHit(Vector3 dir)
    {
        if (ProjectileStep.eProjectileKickable == this.projectileStep)
        {
            this.projectileStep = ProjectileStep.eProjectileKicked;
            rigid.AddForce(dir, ForceMode.VelocityChange);

            if (null != this.onChanged)
                this.onChanged(this);
            return true;
        }

        return false;
    }

    public void Disuse()
    {
        GameObject goExplosion = Singleton<GameMgr>.Instance.reuseMgr
            .Use(
                this.prefabExplosion,
                this.transform.position,
                this.transform.rotation
            );
        GHelper.PlayByParticleSystem(goExplosion,
            Singleton<GameMgr>.Instance.parentMgr.etcParent);

        // 사운드
        SoundMarker soundMarker = Singleton<GameMgr>.Instance.soundMgr
             .FindSource(this.audioExplosion);

        SoundMgr.PlaySound(this.gameObject, soundMarker, true);

        this.DisuseDamageZone();
        Singleton<GameMgr>.Instance.reuseMgr.Disuse(this.gameObject);
    }

    public void DisuseDamageZone()
    {
        // Repeat calls do nothing once the zone has been cleared.
        if (null != goDangerZone)
        {
            Singleton<GameMgr>.Instance.reuseMgr.Disuse(goDangerZone);
            this.goDangerZone = null;
        }
    }
}
