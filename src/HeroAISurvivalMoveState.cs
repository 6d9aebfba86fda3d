/*
 * Drives the hero's auto-play survival move state: it hands over to the attack state when a target
 * appears, and otherwise walks back and forth between two bounds 6 units inside the walls. Once
 * the stage reports an opened escape area, it walks toward that area's x instead. The dir field
 * flips at each bound, and the key pushes follow its sign. Keys are released on exit.
 */
using UnityEngine;

public class HeroAISurvivalMoveState : StateMachineBehaviour
{
	public HeroAutoPlay autoPlay { get; private set; }

	private int dir;
	private float leftX;
	private float rightX;

	private bool isOpenedEscapeArea;
	private float escapeAreaPosX;
	public void Ready(HeroAutoPlay thatAutoPlay)
	{
		autoPlay = thatAutoPlay;
		// The escape-area event is hooked once in Ready, so an area opened while another state is
		// active is still remembered here.
		autoPlay.stageMgr.onOpenedEscapeArea += OnOpenedEscapeArea;

		// A result of 0 is mapped to -1; the rest of the state reads dir only by its sign.
		dir = MT19937.Range(0, 2);
		if (dir == 0)
		{
			dir = -1;
		}
	}

	private void OnOpenedEscapeArea(PropEscapeArea propEscapeArea)
	{
		isOpenedEscapeArea = true;
		escapeAreaPosX = propEscapeArea.transform.position.x;
	}

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The bounds are recomputed on each entry from the current wall positions.
		leftX = autoPlay.stageMgr.leftWall.transform.position.x + 6f;
		rightX = autoPlay.stageMgr.rightWall.transform.position.x - 6f;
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

		float posX = autoPlay.hpc.transform.position.x;
		// Toward the escape area the key held is chosen only by side, with no dead zone, and
		// patrolling is skipped entirely.
		if (isOpenedEscapeArea)
		{
			if (escapeAreaPosX < posX && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN))
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
			}
			else if (escapeAreaPosX > posX && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
			{
				autoPlay.keySystem.ReleasePressedKeys();
				autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
			}
			return;
		}

		// Within the bounds, the key for dir is pushed once and then held. Moving left past leftX
		// releases the keys and flips dir, and the next tick pushes RIGHT_DOWN. The right side
		// works the same way.
		if (0 > dir && leftX < posX && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN))
		{
			autoPlay.keySystem.ReleasePressedKeys();
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_LEFT_DOWN);
		}
		else if (0 > dir && leftX > posX && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
		{
			// This branch flips dir without pushing a key; the movement starts on the next update.
			autoPlay.keySystem.ReleasePressedKeys();
			dir *= -1;
		}
		else if (0 < dir && posX < rightX && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
		{
			autoPlay.keySystem.ReleasePressedKeys();
			autoPlay.keySystem.PushKeyEvent(AIVK.AI_VK_RIGHT_DOWN);
		}
		else if (0 < dir && posX > rightX && false == autoPlay.keySystem.HasAIVK(AIVK.AI_VK_LEFT_DOWN))
		{
			autoPlay.keySystem.ReleasePressedKeys();
			dir *= -1;
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		autoPlay.keySystem.ReleasePressedKeys();
	}
}
