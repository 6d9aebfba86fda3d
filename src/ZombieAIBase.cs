using UnityEngine;

/// <summary>
/// A zombie's AI over its Animator controller: each frame it reads the base layer's state, tells the
/// controller whether the zombie faces the hero and how far the hero is, and lets the kind act in its state.
/// </summary>
public abstract class ZombieAIBase : MonoBehaviour
{
	public static readonly int stateIdle = Animator.StringToHash("Base Layer.Idle");
	public static readonly int stateWalk = Animator.StringToHash("Base Layer.Walk");
	public static readonly int stateWalkBackward = Animator.StringToHash("Base Layer.WalkBackward");
	public static readonly int stateWalkToOppositeDirection = Animator.StringToHash("Base Layer.WalkToOppositeDirection");
	public static readonly int stateAttack = Animator.StringToHash("Base Layer.Attack");
	public static readonly int stateThrow = Animator.StringToHash("Base Layer.Throw");
	public static readonly int stateBeHitMelee = Animator.StringToHash("Base Layer.BeHitMelee");

	public static readonly int hashIsBeHitMelee = Animator.StringToHash("IsBeHitMelee");
	public static readonly int hashIsBeHitRange = Animator.StringToHash("IsBeHitRange");
	public static readonly int hashIsFaceToHero = Animator.StringToHash("IsFaceToHero");
	public static readonly int hashIsGrapple = Animator.StringToHash("IsGrapple");
	public static readonly int hashDistanceToHero = Animator.StringToHash("DistanceToHero");

	protected ZombiePropertyCache _zpc;
	protected AnimatorStateInfo _baseLayerInfo;
	protected int _prevBaseLayerState;
	protected bool _isFaceToHero;

	public int baseLayerState { get { return _baseLayerInfo.fullPathHash; } }

	protected virtual void Awake()
	{
		_zpc = GetComponent<ZombiePropertyCache>();
	}

	/// <summary>
	/// Starts the controller in initState (a state hash; 0 is idle).
	/// </summary>
	public virtual void Ready(int initState)
	{
		_prevBaseLayerState = 0;
		_zpc.anim.SetBool(hashIsGrapple, false);
		_zpc.anim.Play(0 == initState ? stateIdle : initState);
	}

	public virtual void OnDamaged()
	{
	}

	public virtual void ProcessAI()
	{
	}

	/// <summary>
	/// Turns to face the hero.
	/// </summary>
	protected void TryTurnHeroDir()
	{
		HeroPropertyCache hero = Singleton<GameMgr>.Instance.heroPropertyCache;
		if (null != hero)
		{
			transform.rotation = Quaternion.Euler(0f, 90f * GHelper.CheckSign(hero.transform.position.x - transform.position.x), 0f);
		}
	}

	/// <summary>
	/// A dying zombie lets go of the hero it holds.
	/// </summary>
	public void OnDie()
	{
		HeroPropertyCache hero = Singleton<GameMgr>.Instance.heroPropertyCache;
		if (null != hero)
		{
			hero.beh.TryUnGrapple(_zpc);
		}
		_zpc.anim.SetBool(hashIsGrapple, false);
	}

	public void OnGrappleRelease()
	{
		_zpc.anim.SetBool(hashIsGrapple, false);
	}

	void Update()
	{
		HeroPropertyCache hero = Singleton<GameMgr>.Instance.heroPropertyCache;
		_baseLayerInfo = _zpc.anim.GetCurrentAnimatorStateInfo(0);
		if (null != hero)
		{
			float dx = hero.transform.position.x - transform.position.x;
			_isFaceToHero = GHelper.CheckSign(dx) == GHelper.CheckSign(transform.forward.x);
			_zpc.anim.SetBool(hashIsFaceToHero, _isFaceToHero);
			_zpc.anim.SetFloat(hashDistanceToHero, Mathf.Abs(dx));
		}
		ProcessAI();
		_prevBaseLayerState = _baseLayerInfo.fullPathHash;
	}
}
