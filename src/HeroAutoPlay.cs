using UnityEngine;

/// <summary>
/// Auto-play driver. An Animator added at runtime serves as the AI state machine, and its
/// controller is picked by the stage clear type.
/// </summary>
public class HeroAutoPlay : MonoBehaviour {
	public static readonly int TRIGGER_MOVE_STATE_ID = Animator.StringToHash("TriggerMoveState");
	public static readonly int TRIGGER_ATTACK_STATE_ID = Animator.StringToHash("TriggerAttackState");
	public static readonly int TRIGGER_THROWING_PROCESS_STATE_ID = Animator.StringToHash("TriggerThrowingProcessState");

	public Animator machine = null;

	public RuntimeAnimatorController breakAnimCntr;
	public RuntimeAnimatorController defenceAnimCntr;
	public RuntimeAnimatorController survivalAnimCntr;
	public HeroAIStageStatSystem stageStatSystem;
	public HeroAIVirtualKeySystem keySystem;

	public float meleeRange = 1.2f;
	public float meleeRangeCharger = 1.9f;
	public float meleeRangeBossCharger = 2.3f;
	public float meleeProjectileRange = 1.0f;
	public int throwRangeCount = 6;
	public float throwRange = 8.0f;
	public int bothSideThrowRangeCount = 8;
	public float bothSideThrowRange = 3.5f;
	public float projectileHitRange = 15.0f;
	public float wallDist = 4.5f;

	public HeroPropertyCache hpc {
		get; private set;
	}

	public StageMgr stageMgr {
		get; private set;
	}

	public bool isPlaying {
		get {
			// machine is non-null only between StartAutoPlay and StopAutoPlay, so this doubles as
			// the running flag.
			return (null != machine);
		}
	}

	void OnEnable() {
		// Keeps the screen awake for as long as auto-play is enabled.
		GameMgr.Instance.SleepTimeoutNeverSleep();
	}

	void OnDisable() {
		//when already quited game app, singleton is NULL
		if(GameMgr.isQuitting == false)
			GameMgr.Instance.SleepTimeoutSystemSetting();
	}

	/// <summary>
	/// Queued keys are sent and held move keys released first, at once, since no update sends them
	/// once the machine is gone, so the hero does not keep walking; then stats are finished, then
	/// the Animator component is turned off, so that its states do not run again this frame on the
	/// finished stats, and destroyed.
	/// </summary>
	public void StopAutoPlay() {
		if(null != keySystem) {
			while(keySystem.UpdateAIVK()) { }
			keySystem.ReleasePressedKeys();
			while(keySystem.UpdateAIVK()) { }
		}
		
		if(null != stageStatSystem)
			stageStatSystem.Finish();

		if(null != machine) {
			machine.enabled = false;
			GameObject.Destroy(machine);
			machine = null;
		}
	}

	/// <summary>
	/// Can be called again: the key system, stat system and Animator are reused if they already
	/// exist. hpc is looked up on this object or a parent.
	/// </summary>
	public void StartAutoPlay() {
		stageMgr = GameMgr.Instance.stageMgr;
		hpc = GetComponentInParent<HeroPropertyCache>();

		//virtual key system
		if(null == keySystem)
			keySystem = new HeroAIVirtualKeySystem();
		keySystem.Ready(hpc);
		// Clears movement keys left held from an earlier run before a new state machine starts.
		keySystem.ReleasePressedKeys();

		//make Machine
		if(null == machine) {
			machine = gameObject.AddComponent<Animator>();
			machine.enabled = true;
		}

		//make stat system
		if(null == stageStatSystem)
			stageStatSystem = new HeroAIStageStatSystem();
		stageStatSystem.Ready(this);

		//make StateMachine
		switch(stageMgr.pty.clearType) {
		case GameEnums.eClearDefence:
			machine.runtimeAnimatorController = defenceAnimCntr;
			machine.GetBehaviour<HeroAIDefenceMoveState>().Ready(this);
			machine.GetBehaviour<HeroAIThrowingProcessState>().Ready(this);
			machine.GetBehaviour<HeroAIBreakAttackState>().Ready(this);
            break;
		case GameEnums.eClearSurvive:
			machine.runtimeAnimatorController = survivalAnimCntr;
			machine.GetBehaviour<HeroAISurvivalMoveState>().Ready(this);
			machine.GetBehaviour<HeroAIBreakAttackState>().Ready(this);
			break;
		default:
			machine.runtimeAnimatorController = breakAnimCntr;
            machine.GetBehaviour<HeroAIBreakMoveState>().Ready(this);
            machine.GetBehaviour<HeroAIBreakAttackState>().Ready(this);
            break;
        }
	}

	/// <summary>
	/// Determines if is reloading or zero ammo .
	/// </summary>
	/// <returns><c>true</c> if is reloading or zero ammo; otherwise, <c>false</c>.</returns>
	public bool IsReloadingOrZeroAmmo() {
		// Returns false when hpc is unset. A positive sum of the two reload timers counts as
		// reloading, and an empty magazine also returns true.
		if(null != hpc) {
			//reloading
			if(0.0f < (hpc.holster.curRngWpn.reloadAddTime + hpc.holster.curRngWpn.reloadTime)) {
				return true;
			}

			//no ammo
			if(0 >= hpc.holster.curRngWpn.magRemainAmmo) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Determines if the next weapon can be drawn.
	/// </summary>
	/// <returns><c>true</c> if able to change weapon; otherwise, <c>false</c>.</returns>
	public bool IsAbleToChangeWeapon() {
		// The next weapon qualifies only if it exists, has magazine ammo and has no pending reload
		// delay.
		if(null != hpc) {
			RngWpn nextWpn = hpc.holster.GetNextWeapon();
			if(null == nextWpn)
				return false;

			//can not draw if zero ammo
			if(0 >= nextWpn.magRemainAmmo)
				return false;

			//can not draw if weapon delayed
			if(0.0f < nextWpn.reloadAddTime + nextWpn.reloadTime)
				return false;

			return true;
		}

		return false;
	}
}
