using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BoomerHead : MonoBehaviour, IProjectile
{
	#region 壱:Member
	// 肆: Property
	public float splashDamageRate = 0.35f;
	public float knockBack = 3f;
	public float ragdollForce = -1f;
    public int boomerHealthAmt { get; private set; }

	// Lambda
	public event System.Action<BoomerHead> onDisable = (BoomerHead a) => { };
	public event System.Action<BoomerHead> onChanged = (BoomerHead a) => { };

	// 不在: Interface
	public Transform ownerTransform { get { return this.transform; } }
	public int ownerInstanceID { get { return this.gameObject.GetInstanceID(); } }
	public ProjectileStep ownerProjectileStep { get { return this.projectileStep; } }
	public GameEnums ownerGameEnum { get { return GameEnums.eBoomerHead; } }

	// 不在: Private
	private Vector3 _beHitPosition;                 // 肆: Property
	private ProjectileStep projectileStep;          // 肆: Property

	// 壱: Resource
	public GameObject goColliderSplash;     // 스플래시 충돌체. 비활성화- 활성화 됨.
	public Rigidbody _r;                    // Freeze 가능하도록
	#endregion

	// 伍: MonoBehaviour
	public void Awake()
	{
		// 기본 정보
		_r = GetComponent<Rigidbody>();
	}


	private void OnDisable()
	{
		if (onDisable != null) { onDisable(this); }
	}

	#region 六: Function
	public void Ready()
	{
		_r.velocity = Vector3.zero;
		_r.angularVelocity = Vector3.zero;
		_r.inertiaTensorRotation = Quaternion.identity;

		// Switching kinematic on and off is used to put the pooled rigidbody into a fresh physics
		// state after the speeds are zeroed.
		_r.isKinematic = true;
		_r.isKinematic = false;

		// A reused head goes back to kickable with its splash collider off, so it deals no damage
		// until kicked and landed.
		this.projectileStep = ProjectileStep.eProjectileKickable;
		this.goColliderSplash.SetActive(false);
	}

    public void SetBoomerHealthAmt(int healthAmt)
    {
        this.boomerHealthAmt = healthAmt;
    }

    /// <summary>
    /// 매니저 클래스에서 Fsm, Behaviour를 가지고 조작하는 것으로 넘어갈 수 있음
    /// </summary>
    /// <param name="dir"></param>
    public void TryThrowByMelee(Vector3 dir)
    {
        _r.AddForce(dir, ForceMode.Impulse);
        // The kick point is stored so that landing within 0.3 units of it does not explode the
        // head at once.
        this._beHitPosition = transform.position;

        this.projectileStep = ProjectileStep.eProjectileKicked;
        if (onChanged != null) { onChanged(this); }
    }

	private IEnumerator StartSplashWhile()
	{
		// Lambda
		projectileStep = ProjectileStep.eProjectileAttacked;  
        if (onChanged != null) { onChanged(this); }

		// 애니메이션 효과를 볼 시간을 벌기 위함 + 다른 애들도 죽는 타이밍 정도는 확인 할 수 있도록 하기 위함
		// 3프레임: 근접 공격의 모션 지속 시간
		for (int i = 0; i < 3; ++i) { yield return new WaitForEndOfFrame(); }

		Singleton<GameMgr>.Instance.reuseMgr.Disuse(this.gameObject);
		yield break;
	}
	#endregion

	#region Collider
	// OnTriggerExit 은 필요 없음

	private void OnTriggerEnter(Collider c)
	{
        if ((this.projectileStep == ProjectileStep.eProjectileKicked) && c.CompareTag("Terrain") && (0.3f <= Vector3.Distance(_beHitPosition, transform.position)))
		{
			goColliderSplash.SetActive(true);

			StartCoroutine(StartSplashWhile());
		}
		else if ((this.projectileStep == ProjectileStep.eProjectileKicked) && c.CompareTag("MonsterDamage"))
		{
            ZombiePropertyCache hit = c.transform.parent.GetComponent<ZombiePropertyCache>();
            // A kicked head passes through monsters that are already dead rather than bursting on
            // them.
            if (hit.health.IsDead())
            {
                return;
            }

			goColliderSplash.SetActive(true);

			StartCoroutine(StartSplashWhile());
		}
		else if (goColliderSplash.activeSelf && c.CompareTag("MonsterDamage"))
		{
			GHelper.CollideBoomerHead(this, c);
		}
	}
	#endregion

}
