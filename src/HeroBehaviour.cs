/*
 * Drives the player hero by turning key and touch input into key-commander polls. It gates each
 * action (jump, kick, throw, fire, reload, dash, move) on a bit set of status flags and reacts to
 * events from the melee weapon, health, motor and skills. Awake wires the grapple-release skill
 * and readies the grenade. Ready, a coroutine, binds weapon, health and motor callbacks and waits
 * for the holster. Revive resets the same parts after death. Death, grapple and dash flags block
 * most actions, and the Stand flag drives the survival timer.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class HeroBehaviour : MonoBehaviour {
	/// <summary>
	/// Cached in Awake from the same GameObject; every method reads it, so none can run before
	/// Awake.
	/// </summary>
	private HeroPropertyCache _hpc;

	#region Transform
		public Transform trNormalWeaponPivot;
		public Transform trSGWeaponPivot;
	#endregion

	#region Variables
		//effectTrigger: grapple
		private int _cntGrappleRelease;

		/// <summary>
		/// Seconds counted only while Stand is set. Ready resets it to zero, death removes Stand so
		/// it stops, and Revive restores Stand.
		/// </summary>
		public float survivalTime {
			get;
			private set;
		}

		/// <summary>
		/// With these defaults the dash covers 4 units in 0.55 s, and damage is ignored for the
		/// first 0.1 s.
		/// </summary>
		public float _dashDist = 4.0f;
		public float _dashTime = 0.55f;
		public float _dashInvincibleTime = 0.1f;

		/// <summary>
		/// Flag set of HeroStatus values; Ready and Revive overwrite it with Stand alone.
		/// </summary>
		private HeroStatus _heroStatus;
		public void IncludeStatus(HeroStatus status) { _heroStatus |= status; }
		public void RemoveStatus(HeroStatus status) { _heroStatus &= ~status; }
		/// <summary>
		/// True if any of the given flags is set, so a mask like Death|BeGrapple|Dash means "any of
		/// these".
		/// </summary>
		public bool HasStatus(HeroStatus state) { return 0 != (_heroStatus & state); }

		/// <summary>
		/// The zombie currently holding the hero; while it is non-null, TryGrapple refuses a second
		/// grapple.
		/// </summary>
		private ZombiePropertyCache _grapplingZPC;
		/// <summary>
		/// Index 0 is left and 1 is right; it remembers a held touch so repeated touch-downs send
		/// only one key down.
		/// </summary>
		private bool[]	touchesDir = new bool[2];

		/// <summary>
		/// Looked up lazily in IsAbleToThrow; while the skill is missing it stays null and the
		/// lookup repeats on each call.
		/// </summary>
		private SkillThrowGrenade cachedThrowGrenade = null;
	#endregion

	#region MonoBehaviour
		/// <summary>
		/// The grapple-release command's activation ends the grapple through OnGrappleRelease.
		/// Grenade setup is skipped when the throw slot is empty, the item is not found, or the
		/// skill is absent.
		/// </summary>
		void Awake() {
			_hpc = GetComponent<HeroPropertyCache>();
			_hpc.skillCommander.Init();
			
			//grapple release
			SkillCommand grappleRelease
				= _hpc.skillCommander.GetSkillCommand<SkillCommand>("GrappleRelease");
			if(null != grappleRelease)
				grappleRelease.onActiveCmd += OnGrappleRelease;
			
			//refresh throw grenade
			string throwItemKey = GameMgr.Instance.sgMgr.GetEquipmentSlot(GameEnums.eSlotThrow);
			if(string.IsNullOrEmpty(throwItemKey))
				return;
			InvItem invItem = GameMgr.Instance.sgMgr.FindInvItemBySK(throwItemKey);
			if(null == invItem)
				return;
			SkillThrowGrenade skillThrowGrenade
				= _hpc.skillCommander.GetSkillCommand<SkillThrowGrenade>("ThrowGrenade");
			if(null == skillThrowGrenade)
				return;
			skillThrowGrenade.ReadyThrowGrenade(_hpc, invItem);
		}

		/// <summary>
		/// Starts the survival timer coroutine each time the component is enabled.
		/// </summary>
		void OnEnable() {
			StartCoroutine(UpdateSurvivalTimeTask());
		}
	#endregion

	#region Method
		/// <summary>
		/// Must be run as a coroutine; _hpc.OnReady is reached only after holster.Beginning has
		/// finished.
		/// </summary>
		public IEnumerator Ready() {
			survivalTime = 0;
			_heroStatus = HeroStatus.eHeroStatusStand;

			//melee weapon
			string equippedSerialKey = GameMgr.Instance.sgMgr.GetEquipmentSlot(GameEnums.eSlotMeleePrimary);
			InvItem equippedInvItem = GameMgr.Instance.sgMgr.FindInvItemBySK(equippedSerialKey);
			_hpc.meleeWpn.SetPropertyByID(equippedInvItem.id);
			_hpc.meleeWpn.onBegin += OnKick;
			_hpc.meleeWpn.onEnd += OnKicked;
			_hpc.meleeWpn.onResult += OnKickResult;

			//health
			int heroHealthAmt = _hpc.prop.hp + _hpc.lv.health;
			BuffExHP buffExHP = _hpc.heroBuff.GetBuff<BuffExHP>(HeroBuffTypes.eExHP);
			if(null != buffExHP)
				heroHealthAmt += buffExHP.addedHealth;
			_hpc.health.Ready(heroHealthAmt);
			_hpc.health.onChanged += OnChangedHP;
			_hpc.health.onDie += OnDie;

			//pysics
			_hpc.motor.Ready(_hpc.prop.velRun, 0.0f, 0.0f);
			_hpc.motor.SetJumpHeight(_hpc.prop.jump1Height, _hpc.prop.jump2Height);
			_hpc.motor.onJump += OnJump;
			_hpc.motor.onJumped += OnJumped;

			//skills
			_hpc.skillCommander.Ready();

			//ragdoll 
			_hpc.ragdollHelper.Ready();		//turn on - off physys, ai when hero get damaged

			_hpc.stateMachine.Ready();

			//weapon
			yield return StartCoroutine(_hpc.holster.Beginning());

			//on ready routine
			_hpc.OnReady();
		}

		/// <summary>
		/// Must run before Ready, which reads prop and lv for health and motor setup.
		/// </summary>
		public void SetPropertyWithLv(HeroProperty prop, HeroLv heroLv) {
			_hpc.prop = prop;
			_hpc.lv = heroLv;
		}

		/// <summary>
		/// The sign of amt picks damage or heal; zero does nothing.
		/// </summary>
		private void OnChangedHP(Health health, int amt) {
			if(0 > amt)
				OnDamage();
			else
				if(0 < amt)
					OnHeal();
		}

		public bool TryJump() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			return _hpc.motor.TryJump();
		}

		public bool TryKick() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			// A kick starts only while no kick or throw is in progress. The weapon's onBegin then
			// calls OnKick.
			if(false == HasStatus(HeroStatus.eHeroStatusKick | HeroStatus.eHeroStatusThrow))
				return _hpc.meleeWpn.TryKick();

			return false;
		}

		/// <summary>
		/// Called through meleeWpn.onBegin. It delays the ranged weapon by the melee
		/// rangeDelayTime, and plays effects only on the ground.
		/// </summary>
		private void OnKick() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return ;

			IncludeStatus(HeroStatus.eHeroStatusKick);

			_hpc.holster.curRngWpn.SetDelayTimeByMelee(_hpc.meleeWpn.property.rangeDelayTime);

			if(false == _hpc.motor.IsJumping()) {
				if(_hpc.meleeWpn.IsFront())
					_hpc.anim.SetTrigger(HeroStateMachine.hashIsAttackKick);

				_hpc.efx.OnEffectKick();
			}

			if(null != _hpc.hs)
				_hpc.hs.OnKick();

			GameMgr.Instance.missionMgr.WriteAboutControl(GameEnums.eControlKick);
		}

		/// <summary>
		/// Called through meleeWpn.onEnd; clearing Kick lets TryKick start another.
		/// </summary>
		private void OnKicked() {
			RemoveStatus(HeroStatus.eHeroStatusKick);
		}

		private void OnKickResult(GameEnums target, GameObject goTarget) { }

		public bool IsAbleToThrow() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			if(null == cachedThrowGrenade) {
				cachedThrowGrenade
					= _hpc.skillCommander.GetSkillCommand<SkillThrowGrenade>("ThrowGrenade");
			}

			if(null == cachedThrowGrenade)
				return false;

			return cachedThrowGrenade.canThrow;
		}

		/// <summary>
		/// The result reports only the gate check, not whether ThrowGrenade activated. On
		/// activation the melee throw also fires, shooting is released, and Throw stays set until
		/// the EndThrowGrenade animation event.
		/// </summary>
		public bool TryThrow() {
			if(false == IsAbleToThrow())
				return false;

			float releaseTime;
			if(_hpc.skillCommander.ActivateByName("ThrowGrenade", out releaseTime)) {
				_hpc.skillCommander.ActivateByName("ThrowGrenadeMelee", out releaseTime);

				IncludeStatus(HeroStatus.eHeroStatusThrow);
				_hpc.anim.SetTrigger(HeroStateMachine.hashIsAttackGrenade);

				TryFireRelease();

				GameMgr.Instance.resultMgr.CountControl(GameEnums.eControlThrow);

				_hpc.OnThrow();
			}

			return true;
		}

		public void EndThrowGrenade() {
			RemoveStatus(HeroStatus.eHeroStatusThrow);
		}	//animation event

		/// <summary>
		/// Resets the melee cooldown when it is not usable, so a kick is available during the jump.
		/// </summary>
		private void OnJump() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return ;

			_hpc.efx.OnEffectJump();

			//if jumping, capture melee weapon range
			if(false == _hpc.meleeWpn.CanUse())
				_hpc.meleeWpn.ResetCoolTime();

			GameMgr.Instance.missionMgr.WriteAboutControl(GameEnums.eControlJump);
		}

		private void OnJumped() {
			_hpc.efx.OnEffectJumped();
		}

		/// <summary>
		/// Sets Death and removes Stand before ragdolling, which blocks actions and stops the
		/// survival timer. The ragdoll is then pushed with the hit parameters held by health, and
		/// the hero x position is logged rounded.
		/// </summary>
		private void OnDie() {
			//grapple release
			TryFireRelease();

			//stop tweeners
			_hpc.motor.StopWithTweener();

			if(null != _hpc.hs)
				_hpc.hs.OnDeath();

			//make ragdolled
			IncludeStatus(HeroStatus.eHeroStatusDeath);
			RemoveStatus(HeroStatus.eHeroStatusStand);
			_hpc.ragdollHelper.SetRagdolled(true, true);

			//add force and torque
			BeHitParams beHitParams = _hpc.health.beHitParams;
			_hpc.ragdollHelper.AddForce(
				beHitParams.force, beHitParams.impactPos, beHitParams.impactDir
				);

			//track dead position
			GameMgr.Instance.gaMgr.LogEvent("StageStats", "HeroDie"
				, GameMgr.Instance.sgMgr.currentStageID.ToString()
			    , Mathf.RoundToInt(_hpc.motor.transform.position.x));

			_hpc.OnDie();
		}

		//called in revive perform routine
		public void Revive() {
			//reset state vars
			_heroStatus = HeroStatus.eHeroStatusStand;

			//reset health
			_hpc.health.isDead = false;
			// isDead is cleared first, then health is healed by the full maximum.
			_hpc.health.Heal(_hpc.health.maxHealthAmt);

			//reset buff
			_hpc.heroBuff.ForEach((buff) => {
				// Disposable buffs are left as they are; all others are reset.
				if(false == buff.disposable)
					buff.Reset();
			});

			//reset efx
			_hpc.efx.OnEffectRevival();
			
			//ragdoll 
			_hpc.ragdollHelper.Ready();		//turn on - off physys, ai when hero get damaged
			
			//state machine
			_hpc.stateMachine.Ready();

			//weapon
			_hpc.holster.LoadByRate(1.0f, true);
			// The weapon animation is chosen from the gun-type property found between eGunBegin
			// and eGunEnd.
			GameEnums rngType = _hpc.holster.curRngWpn.weaponData.GetPropertyByRange(
				GameEnums.eGunBegin, GameEnums.eGunEnd
			);
			_hpc.holster.ChangeWeaponAnim(rngType);

			//skills
			_hpc.skillCommander.ActivateByName("Revive", out GCVs.FLOAT_EMPTY);
			// Refills grenades if the throw skill exists.
			SkillThrowGrenade skillThrowGrenade = _hpc.skillCommander.GetSkillCommand<SkillThrowGrenade>("ThrowGrenade");
			if(null != skillThrowGrenade)
				skillThrowGrenade.Refill();
			
			//track revived position
			GameMgr.Instance.gaMgr.LogEvent("StageStats", "HeroRevive"
				, GameMgr.Instance.sgMgr.currentStageID.ToString()
				, 0);
			
			//mission
			GameMgr.Instance.resultMgr.CountControl(GameEnums.eControlRevive);

			_hpc.OnRevive();
		}

		/// <summary>
		/// Hooked to each ranged weapon's onFire by OnCreatedWeapon; the camera action follows the
		/// gun type.
		/// </summary>
		public void OnFire() {
			//weapon
			_hpc.stateMachine.OnFire();

			GameMgr.Instance.missionMgr.WriteAboutControl(GameEnums.eControlFire);

			//camera
			GameEnums cameraType = _hpc.holster.curRngWpn.weaponData.GetPropertyByRange(
				GameEnums.eGunBegin, GameEnums.eGunEnd);
			GameMgr.Instance.cameraMgr.DoAction(cameraType);

			_hpc.OnFire();
		}

		private void OnDamage() {
			_hpc.efx.OnEffectDamage();

			_hpc.anim.SetTrigger(HeroStateMachine.hashIsBeHitRange);

			//update sound
			if(null != _hpc.hs)
				_hpc.hs.OnDamaged();

			//update camera
			GameMgr.Instance.cameraMgr.DoAction(GameEnums.eActionCameraDamage);
		}

		/// <summary>
		/// grapple
		/// </summary>
		/// <param name="dist"></param>
		/// <param name="amt"></param>
		public bool TryGrapple(ZombiePropertyCache zpc, float dist, int amt) {
			// Only one grapple at a time: any existing grabber makes this return false.
			if(null != _grapplingZPC)
				return false;
			_grapplingZPC = zpc;

			_cntGrappleRelease = amt;
			IncludeStatus(HeroStatus.eHeroStatusBeGrapple);
			_hpc.motor.TweenerStop();

			//stop movement
			_hpc.motor.TryMoveStop();
			// Raised by one here and lowered by one in TryUnGrapple, so the two calls must stay
			// paired.
			_hpc.motor.SetIgnoreKnockbackCnt(_hpc.motor.ignoreKnockbackCnt + 1);

			//immediate arrangement
			if(0 >= GHelper.CheckSign(zpc.transform.forward.x)) {
				transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
				_hpc.ctrl.Move(new Vector3(zpc.transform.position.x - transform.position.x - dist, 0.0f, 0.0f));
			} else {
				transform.rotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
				_hpc.ctrl.Move(new Vector3(zpc.transform.position.x - transform.position.x + dist, 0.0f, 0.0f));
			}

			//clear keys
			_hpc.keyCommander.ClearKeys();

			return true;
		}

		/// <summary>
		/// Only the zombie that grabbed can end the grapple.
		/// </summary>
		public void TryUnGrapple(ZombiePropertyCache ownerZPC) {
			//has triggered
			if(null != _grapplingZPC
				&& _grapplingZPC == ownerZPC) {
				RemoveStatus(HeroStatus.eHeroStatusBeGrapple);
				_hpc.motor.SetIgnoreKnockbackCnt(_hpc.motor.ignoreKnockbackCnt - 1);

				ZombieAIBase ai = _grapplingZPC.ai;
				// Cleared before the AI callback, so a TryGrapple made from that callback is
				// accepted.
				_grapplingZPC = null;
				ai.OnGrappleRelease();
			}
		}

		/// <summary>
		/// Tries the grapple release.
		/// </summary>
		/// <returns>Returns true, if can fire.</returns>
		public bool TryGrappleRelease() {
			// Each call spends one of the amt presses set in TryGrapple; with amt 3 the third call
			// activates GrappleRelease, whose command ends the grapple. The method always returns
			// true.
			if(0 < _cntGrappleRelease) {
				--_cntGrappleRelease;
				if(0 >= _cntGrappleRelease) {
					_cntGrappleRelease = 0;
					
					_hpc.skillCommander.ActivateByName("GrappleRelease", out GCVs.FLOAT_EMPTY);
					_hpc.anim.SetTrigger(HeroStateMachine.hashIsReleaseGrapple);
				}
			}

			return true;
		}

		public void OnGrappleRelease(SkillCommand skillCommand) {
			TryUnGrapple(_grapplingZPC);
		}

		public bool TryFirePress() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			return _hpc.holster.curRngWpn.TryPress();
		}

		/// <summary>
		/// Not gated by status, so death, throw and dash can stop firing.
		/// </summary>
		public bool TryFireRelease() {
			return _hpc.holster.curRngWpn.TryRelease();
		}

		public bool TryReload() {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			// The mission is written only when a reload actually started.
			bool hasAction = _hpc.holster.curRngWpn.TryReload(false);
			if(hasAction)
				GameMgr.Instance.missionMgr.WriteAboutControl(GameEnums.eControlReload);

			return hasAction;
		}

		/// <summary>
		/// Not gated by status flags, unlike the other actions.
		/// </summary>
		public bool TrySwap() {
			bool hasAction = _hpc.holster.NextDrawWeapon();
			if(hasAction)
				GameMgr.Instance.missionMgr.WriteAboutControl(GameEnums.eControlSwap);

			return hasAction;
		}

		/// <summary>
		/// Dash the specified dir.
		/// </summary>
		/// <param name="dir">Dir.</param>
		public bool TryDash(int dashDir) {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			_hpc.motor.TryDash(_dashDist, _dashTime, dashDir);

			TryFireRelease();

			//anim
			_hpc.anim.SetTrigger(HeroStateMachine.hashIsSliding);

			//ignore damage
			IncludeStatus(HeroStatus.eHeroStatusDash);
			_hpc.colliderDamage.SetIgnore(true);
		
			DOVirtual.DelayedCall(_dashInvincibleTime, OnDashing);
			DOVirtual.DelayedCall((_dashTime - (_dashTime * 0.5f)), OnDashed);
			DOVirtual.DelayedCall(_dashTime, OnDashFinish);

			return true;
		}

		private void OnDashing() {
			_hpc.colliderDamage.SetIgnore(false);
		}

		private void OnDashed() {
		}

		private void OnDashFinish() {
			RemoveStatus(HeroStatus.eHeroStatusDash);
		}

		public bool TryMovePress(int dir) {
			if(HasStatus(HeroStatus.eHeroStatusDeath | HeroStatus.eHeroStatusBeGrapple | HeroStatus.eHeroStatusDash))
				return false;

			// Movement is also refused while the melee weapon or a skill holds the hero in place.
			if(_hpc.meleeWpn.isHold)
				return false;
			if(_hpc.skillCommander.isHoldMove)
				return false;

			_hpc.motor.TryMove(dir);

			return true;
		}

		public bool TryMoveStop() {
			_hpc.motor.TryMoveStop();
			return true;
		}
		
		private void OnHeal() {
			if(null != _hpc.hs)
				_hpc.hs.OnHealed();
		}

		/// <summary>
		/// While riding, the hero is invincible and the motor and controller collisions are off;
		/// GetOffBike turns these back on.
		/// </summary>
		public void GetOnBike() {
			IncludeStatus(HeroStatus.eHeroStatusRiding);
			_hpc.health.isInvincible = true;

			_hpc.motor.StopWithTweener();
			_hpc.motor.enabled = false;
			_hpc.ctrl.detectCollisions = false;
		}

		public void GetOffBike() {
			RemoveStatus(HeroStatus.eHeroStatusRiding);
			gameObject.transform.parent = null;
			_hpc.ctrl.detectCollisions = true;
			_hpc.motor.enabled = true;
			_hpc.health.isInvincible = false;

			// After dismounting the hero always faces +x.
			transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}

		private IEnumerator UpdateSurvivalTimeTask() {
			while(true) {
				// Adds frame time only while standing, so time spent dead is not counted.
				if(HasStatus(HeroStatus.eHeroStatusStand))
					survivalTime += Time.deltaTime;

				yield return null;
			}
		}
	#endregion

	#region ConsumeItem
		/// <summary>
		/// Serves as the callback for sgMgr.ConsumeItem. It returns false when the item has no data
		/// or no buff is made for its boost type.
		/// </summary>
		public bool ConsumeBoostItem(InvItem invItem) {
			ItemData itemData = GameMgr.Instance.dataMgr.GetItemDataByID<ItemData>(invItem.id);
			if(null == itemData)
				return false;

			GameEnums boostType = itemData.GetPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd);
			Buff boostBuff = BuffFactory.CreateByGameEnums(boostType);
			if(null != boostBuff) {
				_hpc.heroBuff.ApplyBuff(boostBuff);
				return true;
			}
			else
				return false;
		}

		public void ConsumeBoostItem() {
			// Boost items are collected first, so consuming them does not run inside the loop over
			// sgMgr.invs.
			List<InvItem> invItems = new List<InvItem>();

			//find boost items
			foreach(InvItem invItem in GameMgr.Instance.sgMgr.invs) {
				ItemData itemData = GameMgr.Instance.dataMgr.GetItemDataByID<ItemData>(invItem.id);
				if(null == itemData)
					continue;
				else
					if(itemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
					invItems.Add(invItem);
			}

			//sort by item id
			invItems.Sort(
				delegate(InvItem invItemA, InvItem invItemB) {
				// Ascending by id, e.g. ids 5, 2, 9 are used as 2, 5, 9.
				if(invItemA.id > invItemB.id)
					return 1;
				else
				if(invItemA.id < invItemB.id)
					return -1;

				return 0;
			});

			//use item
			foreach(InvItem invItem in invItems) {
				ItemData itemData = GameMgr.Instance.dataMgr.GetItemDataByID<ItemData>(invItem.id);
				// The mission is updated only when consumption succeeded.
				if(GameMgr.Instance.sgMgr.ConsumeItem(invItem, ConsumeBoostItem)) {
					//update avaivable
					GameMgr.Instance.missionMgr.WriteAboutUse(
						itemData.GetPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd));
				}
			}
		}
	#endregion

	#region AutoPlay
		/// <summary>
		/// Subscribes OnFire to the weapon's fire event.
		/// </summary>
		public void OnCreatedWeapon(RngWpn rngWpn) {
			rngWpn.onFire += OnFire;
		}		//reigister called func
	#endregion

	#region  System
		/// <summary>
		/// Each key handler forwards a down or up state for one virtual key to the key commander.
		/// </summary>
		public void OnKeyDownSwap() {
			_hpc.keyCommander.Polling(VKCode.eVKSwap, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpSwap() {
			_hpc.keyCommander.Polling(VKCode.eVKSwap, VKState.eKeyStateUp);
		}
		
		public void OnTouchDownLeft() {
			// The touch handlers send a key edge only when the remembered touch state changes.
			if(false == touchesDir[0]) {
				touchesDir[0] = true;
				OnKeyDownLeft();
			}
		}
		
		public void OnTouchUpLeft() {
			if(true == touchesDir[0]) {
				touchesDir[0] = false;
				OnKeyUpLeft();
			}
		}
		
		public void OnTouchDownRight() {
			if(false == touchesDir[1]) {
				touchesDir[1] = true;
				OnKeyDownRight();
			}
		}
		
		public void OnTouchUpRight() {
			if(true == touchesDir[1]) {
				touchesDir[1] = false;
				OnKeyUpRight();
			}
		}
		
		public void OnKeyDownLeft() {
			_hpc.keyCommander.Polling(VKCode.eVKLeft, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpLeft() {
			_hpc.keyCommander.Polling(VKCode.eVKLeft, VKState.eKeyStateUp);
		}
		
		public void OnKeyDownRight() {
			_hpc.keyCommander.Polling(VKCode.eVKRight, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpRight() {
			_hpc.keyCommander.Polling(VKCode.eVKRight, VKState.eKeyStateUp);
		}
		
		public void OnKeyDownShot() {
			_hpc.keyCommander.Polling(VKCode.eVKShot, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpShot() {
			_hpc.keyCommander.Polling(VKCode.eVKShot, VKState.eKeyStateUp);
		}
		
		public void OnKeyDownKick() {
			_hpc.keyCommander.Polling(VKCode.eVKKick, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpKick() {
			_hpc.keyCommander.Polling(VKCode.eVKKick, VKState.eKeyStateUp);
		}

		public void OnKeyDownJump() {
			_hpc.keyCommander.Polling(VKCode.eVKJump, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpJump() {
			_hpc.keyCommander.Polling(VKCode.eVKJump, VKState.eKeyStateUp);
		}
		
		public void OnKeyDownReload() {
			_hpc.keyCommander.Polling(VKCode.eVKReload, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpReload() {
			_hpc.keyCommander.Polling(VKCode.eVKReload, VKState.eKeyStateUp);
		}
		
		public void OnKeyDownGrenade() {
			_hpc.keyCommander.Polling(VKCode.eVKGrenade, VKState.eKeyStateDown);
		}
		
		public void OnKeyUpGrenade() {
			_hpc.keyCommander.Polling(VKCode.eVKGrenade, VKState.eKeyStateUp);
		}
	#endregion
}
