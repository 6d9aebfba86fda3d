using UnityEngine;

/// <summary>
/// The hero's animation: the Animator's parameter and state hashes, and the gun kind's category.
/// </summary>
public class HeroStateMachine : MonoBehaviour
{
	public static readonly int hashIsAttackKick = Animator.StringToHash("IsAttackKick");
	public static readonly int hashIsAttackGrenade = Animator.StringToHash("IsAttackGrenade");
	public static readonly int hashIsBeHitRange = Animator.StringToHash("IsBeHitRange");
	public static readonly int hashIsReleaseGrapple = Animator.StringToHash("IsReleaseGrapple");
	public static readonly int hashIsSliding = Animator.StringToHash("IsSliding");
	public static readonly int hashIsFire = Animator.StringToHash("IsFire");
	public static readonly int hashRangeWeaponCate = Animator.StringToHash("RangeWeaponCate");
	public static readonly int stateIdleHub = Animator.StringToHash("Base Layer.IdleHub");

	public Animator anim;

	/// <summary>
	/// 0 for a pistol up to 4 for a sniper rifle, in GameEnums' gun order.
	/// </summary>
	public static int GetRangeWeaponCate(GameEnums gunType)
	{
		return (GameEnums.eGunBegin < gunType && gunType < GameEnums.eGunEnd) ? gunType - GameEnums.eGunBegin - 1 : 0;
	}

	public void Ready()
	{
		anim.Play(stateIdleHub);
	}

	public void OnFire()
	{
		anim.SetTrigger(hashIsFire);
	}
}
