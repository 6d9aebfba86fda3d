/*
 * Drives the hero's auto-play attack state: on each animator update it refreshes the side-by-side
 * statistics in stageStatSystem, picks one action and queues it as a virtual key tap. A tap is a
 * DOWN event pushed straight before its UP event. Keys are released on both enter and exit, so no
 * press carries over from or into another state. When nothing attackable or kickable is left, it
 * fires the move trigger. Ready must be called before the first update, since every callback reads
 * autoPlay.
 */
using UnityEngine;

public class HeroAIBreakAttackState : StateMachineBehaviour
{
	public HeroAutoPlay autoPlay { get; private set; }

	public void Ready(HeroAutoPlay thatAutoPlay)
	{
		autoPlay = thatAutoPlay;
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		autoPlay.keySystem.ReleasePressedKeys();
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// When UpdateAIVK returns true, the rest of the tick is skipped, so a new action is only
		// chosen on ticks where it returns false.
		if (autoPlay.keySystem.UpdateAIVK())
			return;

		// Swapping while reloading or empty comes before every targeting decision, so the hero
		// never tries to fire a weapon that cannot shoot.
		if (autoPlay.IsReloadingOrZeroAmmo() && autoPlay.IsAbleToChangeWeapon())
		{
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_SWAP_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_SWAP_UP);
			return;
		}

		autoPlay.stageStatSystem.UpdateAttackableStat();

		// Front and back are picked by facing: a negative rotation.y makes the left stat the
		// front, otherwise the right stat is the front.
		var front = autoPlay.stageStatSystem.rAttackableStat;
		var back = autoPlay.stageStatSystem.lAttackableStat;
		if (0 > autoPlay.hpc.transform.rotation.y)
		{
			front = autoPlay.stageStatSystem.lAttackableStat;
			back = autoPlay.stageStatSystem.rAttackableStat;
		}

		// Throw-range counts alone do not keep the hero here, because hasAttackableZombie only
		// looks at fire and melee counts.
		if (false == autoPlay.stageStatSystem.hasAttackableZombie && 0 >= autoPlay.stageStatSystem.totalKickableProjectileCount)
		{
			autoPlay.machine.SetTrigger(HeroAutoPlay.TRIGGER_MOVE_STATE_ID);
			return;
		}

		if (0 < back.totalCount || 0 < back.kickableProjectileCount)
		{
			bool isBackNearer = back.nearestDist < front.nearestDist;
			// Turning to kick is chosen when the back side is not nearer but the front has nothing
			// to fire at, melee or kick, and the back has a kickable projectile.
			bool isNearAttackChanced = false == isBackNearer && 0 >= front.totalCountWithoutThrowRange && 0 >= front.kickableProjectileCount && 0 < back.kickableProjectileCount;

			if (isBackNearer || isNearAttackChanced)
			{
				// Turning is a tap on the key that points away from the current facing, toward the
				// back side: facing left (rotation.y < 0) taps right.
				if (0 > autoPlay.hpc.transform.rotation.y)
				{
					autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
					autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_UP);
				}
				else
				{
					autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
					autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_UP);
				}

				if (isNearAttackChanced)
				{
					autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_DOWN);
					autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_UP);
				}
				return;
			}
		}

		// The branches below are tried in priority order: a throw at the front threshold, then a
		// throw at the combined-sides danger threshold, then a kick for melee or a projectile,
		// then fire only if the magazine has ammo.
		if (autoPlay.hpc.beh.IsAbleToThrow() && autoPlay.throwRangeCount <= front.throwRangeCount)
		{
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_THROW_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_THROW_UP);
		}
		else if (autoPlay.hpc.beh.IsAbleToThrow() && autoPlay.bothSideThrowRangeCount <= front.dangerRangeCount + back.dangerRangeCount)
		{
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_THROW_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_THROW_UP);
		}
		else if (0 < front.meleeRangeCount)
		{
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_UP);
		}
		else if (0 < front.kickableProjectileCount)
		{
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_KICK_UP);
		}
		else if (0 < autoPlay.hpc.holster.curRngWpn.magRemainAmmo && 0 < front.fireRangeCount)
		{
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_FIRE_DOWN);
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_FIRE_UP);
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		autoPlay.keySystem.ReleasePressedKeys();
	}
}
