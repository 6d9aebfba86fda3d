/*
 * Follows the same state-driven pattern as the thrower but without backward walking or throwing:
 * idle turns toward the hero, walk moves forward, entering the attack state activates
 * "Worker_Attack1", and entering idle or the melee hit state cancels all skills.
 */
using UnityEngine;

public class ZombieAIWalker : ZombieAIBase
{
	public ZombieAIWalker()
	{
	}

	public override void OnDamaged()
	{
		BeHitParams p = _zpc.health.beHitParams;
		if (p.dmgOwner1 == GameEnums.eDamageOwnerKick) {
			_zpc.anim.SetTrigger(hashIsBeHitMelee);
		} else if (p.dmgOwner1 != GameEnums.eDamageOwnerKick) {
			// Ranged hits trigger a reaction only from idle or walk; kicks react in any state.
			if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateIdle || _baseLayerInfo.fullPathHash == ZombieAIBase.stateWalk) {
				_zpc.anim.SetTrigger(hashIsBeHitRange);
			}
		}
	}

	public override void ProcessAI()
	{
		if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateIdle) {
			TryTurnHeroDir();

		} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateWalk) {
			_zpc.motor.MoveForward(Time.deltaTime);
		}

		if (_prevBaseLayerState != _baseLayerInfo.fullPathHash) {
			if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateIdle) {
				_zpc.skillCommander.CancelAll();

			} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateAttack) {
				_zpc.skillCommander.ActivateByName("Worker_Attack1", out GCVs.FLOAT_EMPTY);

			} else if (_baseLayerInfo.fullPathHash == ZombieAIBase.stateBeHitMelee) {
				_zpc.skillCommander.CancelAll();
			}
		}
	}
}
