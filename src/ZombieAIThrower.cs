/*
 * Runs a thrower zombie off its animator's base-layer state. Each frame it turns toward the hero
 * when idle and moves while walking forward or backward. On entering an attack or throw state it
 * activates the matching named skill. The throw skill's activation event, hooked in Start, spawns
 * a pooled projectile aimed at the hero.
 */
using UnityEngine;

public class ZombieAIThrower : ZombieAIBase
{
	public GameObject prefabThrowerProjectile;
	public float ty = 0.5f;
	public float vx = 3f;

	public ZombieAIThrower()
	{
	}

	void Start()
	{
		// If the skill pack has no "Thrower_Attack2" entry, TryThrow is never subscribed and this
		// zombie throws nothing.
		SkillCommand sc = _zpc.skillCommander.GetSkillCommand<SkillCommand>("Thrower_Attack2");
		if (null != sc) {
			sc.onActiveCmd += TryThrow;
		}
	}

	public override void Ready (int initState)
	{
		base.Ready (initState);
	}

	private void TryThrow(SkillCommand sc)
	{
		HeroPropertyCache heroPC = GameMgr.Instance.heroPropertyCache;
		if (null != heroPC) {
			ParentMgr parentMgr = GameMgr.Instance.parentMgr;
			ReuseMgr reuseMgr = GameMgr.Instance.reuseMgr;

			GameObject goProjectile = reuseMgr.Use(prefabThrowerProjectile, this.transform.position, Quaternion.identity);
			// The launch point is the right hand with z taken from the body, keeping the
			// projectile in the zombie's plane.
			Vector3 v = _zpc.boneRightHandTr.position;
			v.z = _zpc.transform.position.z;
			ThrowerProjectile tp = goProjectile.GetComponent<ThrowerProjectile>();
			tp.Ready(sc.skillData, v, _zpc.health.maxHealthAmt);
			Vector3 v2 = heroPC.transform.position;
			// Aim at the hero raised by ty, 0.5 above the hero's position by default.
			v2.y += ty;
			tp.TryThrowToTarget(v2, vx);

			parentMgr.OnCreatedThrowProjectile(tp);
		}
	}

	public override void OnDamaged()
	{
		BeHitParams p = _zpc.health.beHitParams;
		if (p.dmgOwner1 == GameEnums.eDamageOwnerKick) {
			_zpc.anim.SetTrigger(hashIsBeHitMelee);
		} else if (p.dmgOwner1 != GameEnums.eDamageOwnerKick) {
			// Ranged hits interrupt only idle and walk-to-opposite; in any other state they play
			// no hit animation.
			if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateIdle || _baseLayerInfo.fullPathHash == stateWalkToOppositeDirection) {
				_zpc.anim.SetTrigger(hashIsBeHitRange);
			}
		}
	}

	public override void ProcessAI()
	{
		_zpc.anim.SetBool(hashIsFaceToHero, _isFaceToHero);

		if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateIdle) {
			TryTurnHeroDir();

		} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateWalk) {
			_zpc.motor.MoveForward(Time.deltaTime);

		} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateWalkBackward) {
			_zpc.motor.MoveBackward(Time.deltaTime);
		}

		// Skills fire only on the frame the state hash changes, so each state entry activates its
		// skill once.
		if (_prevBaseLayerState != _baseLayerInfo.fullPathHash) {
			if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateIdle) {
				_zpc.skillCommander.CancelAll();

			} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateAttack) {
				_zpc.skillCommander.ActivateByName("Thrower_Attack1", out GCVs.FLOAT_EMPTY);

			} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateThrow) {
				_zpc.skillCommander.ActivateByName("Thrower_Attack2", out GCVs.FLOAT_EMPTY);

			} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateBeHitMelee) {
				_zpc.skillCommander.CancelAll();
			}
		}
	}
}
