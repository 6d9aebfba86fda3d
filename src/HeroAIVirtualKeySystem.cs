/*
 * Feeds virtual key events into a hero's behaviour at most one per frame, and keeps a bit set of
 * which virtual keys are down. PushKeyEvent sends a key at once when no wait is pending and
 * otherwise queues it. Each UpdateAIVK call first counts down the one-frame wait, then sends the
 * next queued key. Ready must be given the property cache before any key is sent, because every
 * dispatch goes through its behaviour. ProcessKeyEvent calls the matching behaviour handler and
 * then updates the status bits.
 */
using UnityEngine;

using System.Collections.Generic;


public class HeroAIVirtualKeySystem {
	private HeroPropertyCache hpc;

	public AIVK aivkStatus {
		get; private set;
	}

	public int passCount {
		get; private set;
	}//frame

	public List<AIVK> afterKeyActions = new List<AIVK>();

	public HeroAIVirtualKeySystem() {

	}

	public void Ready(HeroPropertyCache thatHpc){
		this.hpc = thatHpc;
	}

	/// <summary>
	/// inc AIVK
	/// </summary>
	/// <param name="thatStatus">That status.</param>
	public void IncAIVK(AIVK thatStatus) {
		this.aivkStatus |= thatStatus;
	}

	/// <summary>
	/// has AIVK
	/// </summary>
	/// <returns><c>true</c>, if AIVK was ased, <c>false</c> otherwise.</returns>
	/// <param name="thatStatus">That status.</param>
	public bool HasAIVK(AIVK thatStatus) {
		// True if any bit of thatStatus is set, not only when all of them are.
		return 0 != (this.aivkStatus & thatStatus);
	}

	/// <summary>
	/// rem AIVK
	/// </summary>
	/// <param name="thatStatus">That status.</param>
	public void RemAIVK(AIVK thatStatus) {
		this.aivkStatus &= ~thatStatus;
	}

	/// <summary>
	/// Returns true while work remains, either a wait consumed or a queued key sent, so callers can
	/// drain with a loop. Example: pushing A then B sends A and queues B; the next calls clear the
	/// wait, send B, clear its wait, then return false.
	/// </summary>
	public bool UpdateAIVK(){
		if(0 < passCount) {
			passCount--;
			return true;
		}

		// The queue is first-in first-out: index 0 is removed before it is dispatched.
		if(0 < afterKeyActions.Count) {
			AIVK vk = afterKeyActions[0];
			afterKeyActions.RemoveAt(0);
			ProcessKeyEvent(vk);
			passCount = 1;
			return true;
		}

		return false;
	}

	//input then wait 1 frame
	public void PushKeyEvent(AIVK vk) {
		if(0 >= passCount) {
			ProcessKeyEvent(vk);
			passCount = 1;
		}
		else
			afterKeyActions.Add(vk);
	}

	private void ProcessKeyEvent(AIVK vk) {
		switch(vk) {
		case AIVK.AI_VK_RIGHT_DOWN:
			hpc.beh.OnKeyDownRight();
			break;
		case AIVK.AI_VK_RIGHT_UP:
			hpc.beh.OnKeyUpRight();
			break;
		case AIVK.AI_VK_LEFT_DOWN:
			hpc.beh.OnKeyDownLeft();
			break;
		case AIVK.AI_VK_LEFT_UP:
			hpc.beh.OnKeyUpLeft();
			break;
		case AIVK.AI_VK_KICK_DOWN:
			hpc.beh.OnKeyDownKick();
			break;
		case AIVK.AI_VK_KICK_UP:
			hpc.beh.OnKeyUpKick();
			break;
		case AIVK.AI_VK_THROW_DOWN:
			hpc.beh.OnKeyDownGrenade();
			break;
		case AIVK.AI_VK_THROW_UP:
			hpc.beh.OnKeyUpGrenade();
			break;
		case AIVK.AI_VK_FIRE_DOWN:
			hpc.beh.OnKeyDownShot();
			break;
		case AIVK.AI_VK_FIRE_UP:
			hpc.beh.OnKeyUpShot();
			break;
		case AIVK.AI_VK_SWAP_DOWN:
			hpc.beh.OnKeyDownSwap();
			break;
		case AIVK.AI_VK_SWAP_UP:
			hpc.beh.OnKeyUpSwap();
			break;
		case AIVK.AI_VK_RELOAD_DOWN:
			hpc.beh.OnKeyDownReload();
			break;
		case AIVK.AI_VK_RELOAD_UP:
			hpc.beh.OnKeyUpReload();
			break;
		// Keys with no case are dropped here without touching the status bits.
		default:
			return ;
		}

		//update aiststus
		IncAIVK(vk);
		// An up event sets its own bit through IncAIVK and then clears both that bit and its down
		// bit, so after a release neither bit remains. Down bits stay set until their up arrives.
		if(AIVK.AI_VK_RIGHT_UP == vk)
			RemAIVK(AIVK.AI_VK_RIGHT_DOWN |vk);
		else
		if(AIVK.AI_VK_LEFT_UP == vk)
			RemAIVK(AIVK.AI_VK_LEFT_DOWN | vk);
		else
		if(AIVK.AI_VK_KICK_UP == vk)
			RemAIVK(AIVK.AI_VK_KICK_DOWN | vk);
		else
		if(AIVK.AI_VK_THROW_UP == vk)
			RemAIVK(AIVK.AI_VK_THROW_DOWN | vk);
		else
		if(AIVK.AI_VK_FIRE_UP == vk)
			RemAIVK(AIVK.AI_VK_FIRE_DOWN | vk);
		else
		if(AIVK.AI_VK_SWAP_UP == vk)
			RemAIVK(AIVK.AI_VK_SWAP_DOWN | vk);
		else
		if(AIVK.AI_VK_RELOAD_UP == vk)
			RemAIVK(AIVK.AI_VK_RELOAD_DOWN | vk);
	}
	
	/// <summary>
	/// Only left and right are released. The releases go through PushKeyEvent, so they can wait
	/// behind keys already queued.
	/// </summary>
	public void ReleasePressedKeys() {
		if(HasAIVK(AIVK.AI_VK_LEFT_DOWN))
			PushKeyEvent(AIVK.AI_VK_LEFT_UP);
		if(HasAIVK(AIVK.AI_VK_RIGHT_DOWN))
			PushKeyEvent(AIVK.AI_VK_RIGHT_UP);
	}
}
