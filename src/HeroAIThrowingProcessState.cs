/*
 * Drives the hero's auto-play throwing-process state, used while enemy thrown projectiles are
 * around. Each tick it returns to the attack state when a target appears. It turns toward and
 * kicks any kickable projectile in kick range, and otherwise holds a key toward
 * stageStatSystem.projectileAvoiderX while a thrower projectile is traced. On exit it releases
 * keys and stops tracing.
 */
using UnityEngine;

public class HeroAIThrowingProcessState : StateMachineBehaviour
{
	private HeroAutoPlay autoPlay;

	public void Ready(HeroAutoPlay thatAutoPlay)
	{
		autoPlay = thatAutoPlay;
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (autoPlay.keySystem.UpdateAIVK())
			return;

		autoPlay.stageStatSystem.UpdateAttackableStat();

		if (autoPlay.stageStatSystem.hasAttackableZombie || 0 < autoPlay.stageStatSystem.totalKickableProjectileCount)
		{
			autoPlay.machine.SetTrigger(HeroAutoPlay.TRIGGER_ATTACK_STATE_ID);
			return;
		}

		// The first kickable projectile in range ends the tick with a single kick, so at most one
		// kick is queued per update.
		for (int i = 0; i < autoPlay.stageStatSystem.projectiles.Count; i++)
		{
			var projectile = autoPlay.stageStatSystem.projectiles[i];
			if (projectile.ownerProjectileStep != ProjectileStep.eProjectileKickable)
				continue;

			float dist = projectile.ownerTransform.position.x - autoPlay.hpc.transform.position.x;
			if (autoPlay.meleeProjectileRange < Mathf.Abs(dist))
			{
				continue;
			}

			// When the projectile is behind the hero's facing, keys are released and the opposite
			// direction is tapped so that the hero turns before the kick.
			if (0f > autoPlay.hpc.transform.rotation.y && 0f < dist)
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_UP);
			}
			else if (0f < autoPlay.hpc.transform.rotation.y && 0f > dist)
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_UP);
			}

			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_UP);
			return;
		}

		// projectileAvoiderX is only followed while tracingProjectileID is nonzero; it is cleared
		// once the traced projectile is kicked, kickable or disabled.
		if (0 != autoPlay.stageStatSystem.tracingProjectileID)
		{
			float dist = autoPlay.stageStatSystem.projectileAvoiderX - autoPlay.hpc.transform.position.x;
			float distAbs = Mathf.Abs(dist);
			// Movement starts when the hero is more than 0.3 units from the avoid point. Between
			// 0.1 and 0.3 the current keys are kept, which gives a dead zone against jitter.
			if (0f > dist && 0.3f < distAbs && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN))
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
			}
			else if (0f < dist && 0.3f < distAbs && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
			}
			else if (0.1f > distAbs && autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN | AIVK.AI_VK_RIGHT_DOWN))
			{
				// Within 0.1 units of the avoid point, held movement is released so the hero stops
				// there.
				autoPlay.keySystem.ReleasePressedKeys();
			}
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Clearing the trace here means the next entry into this state waits for a new thrower
		// projectile before moving to an avoid point.
		autoPlay.keySystem.ReleasePressedKeys();
		autoPlay.stageStatSystem.StopToTraceProjectile();
	}
}
