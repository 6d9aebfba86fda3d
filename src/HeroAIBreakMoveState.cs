/*
 * Drives the hero's auto-play move state when no enemies are close at hand. Each tick it refreshes
 * attack stats and hands control to the attack state as soon as something can be shot, meleed or
 * kicked. Otherwise it refreshes item stats and holds a left or right key. Keys are released on
 * exit.
 */
using UnityEngine;

public class HeroAIBreakMoveState : StateMachineBehaviour
{
	public HeroAutoPlay autoPlay { get; private set; }

	public void Ready(HeroAutoPlay thatAutoPlay)
	{
		autoPlay = thatAutoPlay;
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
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

		var left = autoPlay.stageStatSystem.lAttackableStat;
		var right = autoPlay.stageStatSystem.rAttackableStat;
		bool isMoveLeft = false;
		// Sentinel distances of 1000 from Reset make both sides compare equal when no zombie is
		// counted, so the hero then goes right unless an item lies on the left.
		if (left.nearestDist < right.nearestDist && left.nearestDist < 7.5f)
		{
			isMoveLeft = true;
		}
		else if (0 < autoPlay.stageStatSystem.totalItemCount && 0 < autoPlay.stageStatSystem.leftItemStat.count)
		{
			isMoveLeft = true;
		}

		// Only a DOWN event is pushed, so the movement key stays held; the HasAIVK check keeps the
		// same key from being released and pushed again on every tick.
		if (isMoveLeft && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN))
		{
			autoPlay.keySystem.ReleasePressedKeys();
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
		}
		else if (false == isMoveLeft && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
		{
			autoPlay.keySystem.ReleasePressedKeys();
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		autoPlay.keySystem.ReleasePressedKeys();
	}
}
