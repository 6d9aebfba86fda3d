/*
 * Drives the hero's auto-play defence move state. Each tick it returns to the attack state when a
 * target appears, or goes to the throwing-process state when throwers are near and no zombie is in
 * melee range. Otherwise it holds a key toward the nearest pickable item. With no items, it walks
 * back toward stageMgr.transformHero and releases movement once within 0.5 units of it on x.
 */
using UnityEngine;

public class HeroAIDefenceMoveState : StateMachineBehaviour
{
	public HeroAutoPlay autoPlay { get; private set; }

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

		autoPlay.stageStatSystem.UpdateItemStat();
		// throwerZombieCount is filled by the UpdateAttackableStat call above and only counts
		// throwers within 7.5 units on x, even beyond the wall margin.
		if (0 < autoPlay.stageStatSystem.throwerZombieCount && 0 >= autoPlay.stageStatSystem.totalMeleeZombieCount)
		{
			autoPlay.machine.SetTrigger(HeroAutoPlay.TRIGGER_THROWING_PROCESS_STATE_ID);
			return;
		}

		if (0 < autoPlay.stageStatSystem.totalItemCount)
		{
			// A side with no items keeps its 10000 sentinel, so the other side always wins. Equal
			// distances fall to the right-hand branch.
			if (false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN) && autoPlay.stageStatSystem.leftItemStat.nearestDist < autoPlay.stageStatSystem.rightItemStat.nearestDist)
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
			}
			else if (false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN) && autoPlay.stageStatSystem.leftItemStat.nearestDist >= autoPlay.stageStatSystem.rightItemStat.nearestDist)
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
			}
		}
		else if (0.5f < Mathf.Abs(autoPlay.stageMgr.transformHero.position.x - autoPlay.hpc.transform.position.x))
		{
			// Past the 0.5 dead zone, each side is chosen by where transformHero lies on x
			// relative to the hero, and the held key is switched only if it differs.
			if (false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN) && autoPlay.stageMgr.transformHero.position.x < autoPlay.hpc.transform.position.x)
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
			}
			else if (false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN) && autoPlay.stageMgr.transformHero.position.x > autoPlay.hpc.transform.position.x)
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
			}
		}
		else if (autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN) || autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
		{
			// Inside the 0.5 dead zone, any held movement key is released so the hero stops
			// instead of overshooting back and forth.
			autoPlay.keySystem.ReleasePressedKeys();
		}
	}
}
