/*
 * Coordinates one pooled zombie through the components reached via ZombiePropertyCache. Awake
 * initializes the skill commander and hooks every skill's begin and hit events, and Start hooks
 * health change and death. Ready resets a reused instance by re-enabling colliders, motion,
 * health, ragdoll, animator, skills and AI in turn. Damage fans out to efx, zs and ai; death
 * disables movement, ragdolls the body and tweens it away before returning it to the reuse
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ZombieBehaviour : MonoBehaviour
{
	protected ZombiePropertyCache _zpc;
	protected LayerMask _existingLayer;
	protected int _overlapCount;

	public ZombieBehaviour()
	{
	}

	void Awake()
	{
		_zpc = GetComponent<ZombiePropertyCache>();
		// Captured once so Ready and TrySeparate can switch back from MonsterPass.
		_existingLayer = gameObject.layer;

		_zpc.skillCommander.Init();
		foreach (var item in _zpc.skillCommander.skillPack) {
			item.Value.onBeginCmd += OnAttackBegin;
			item.Value.onHitCmd += OnHit;
		}
	}

	void Start()
	{
		_zpc.health.onChanged += OnChangedHP;
		_zpc.health.onDie += OnDie;
	}

	void OnChangedHP(Health health, int amt)
	{
		// Only a negative change, that is damage, triggers the hit reaction; gains do nothing.
		if (0 > amt) {
			OnDamage();

		} else if (0 < amt) {

		}
	}

	public void Ready(int initState, int stageID)
	{
		// An instance returned to the pool while overlapping can still be on MonsterPass.
		if (_existingLayer != gameObject.layer) {
			gameObject.layer = _existingLayer;
		}

		_overlapCount = 0;

		for (int i = 0; i < _zpc.colliders.Count; i++) {
			_zpc.colliders[i].SetActive(true);
		}

		_zpc.ctrl.enabled = true;
		_zpc.motor.enabled = true;
		_zpc.motor.Ready(_zpc.pty.velocity, _zpc.pty.kbMeleeRate, _zpc.pty.kbRangeRate);

		int initHP = InitialZombieHP(_zpc.pty.zombieType, stageID);
		_zpc.health.Ready(initHP);

		_zpc.ragdollHelper.Ready();

		_zpc.anim.transform.localPosition = Vector3.zero;
		_zpc.anim.transform.localRotation = Quaternion.identity;
		_zpc.anim.gameObject.SetActive(true);

		_zpc.skillCommander.Ready();

		_zpc.ai.enabled = true;
		_zpc.ai.Ready(initState);

		if (null != _zpc.zs) {
			_zpc.zs.Ready();
		}

		_zpc.efx.Ready();

		_zpc.OnReady();
	}

	public void OnAttackBegin(SkillCommand sc)
	{
		if (null != _zpc.zs) {
			_zpc.zs.OnAttacked();
		}
	}

	public void OnHit(SkillCommand sc)
	{
		if (null != _zpc.zs) {
			_zpc.zs.OnAttackedHit();
		}
	}

	public void OnDamage()
	{
		BeHitParams p = _zpc.health.beHitParams;

		// 킥(근접공격)으로 맞은 경우
		if (p.dmgOwner1 == GameEnums.eDamageOwnerKick && p.dmgOwner2 != GameEnums.eDamageOwnerGrenade) {
			// A kick that is not from a grenade snaps the yaw to -90 or 90 degrees by CheckSign of
			// impactDir.x and cancels the running skills.
			transform.rotation = Quaternion.Euler(0f, -90 * GHelper.CheckSign(p.impactDir.x), 0f);

			_zpc.skillCommander.CancelAll();
		}

		if (null != _zpc.efx) {
			if (p.dmgOwner1 == GameEnums.eDamageOwnerKick) {
				_zpc.efx.OnKickHitEffect();
			}

			_zpc.efx.OnDamaged();
		}

		if (null != _zpc.zs) {
			if (p.dmgOwner1 == GameEnums.eDamageOwnerBullet) {
				_zpc.zs.OnBeShot();
			} else if (p.dmgOwner1 == GameEnums.eDamageOwnerBoomerExplosion) {
				_zpc.zs.OnDamagedBoomerExplode();
			} else if (p.dmgOwner1 == GameEnums.eDamageOwnerKick) {
				_zpc.zs.OnKickBeHit();
			}

			_zpc.zs.OnBeDamaged();
		}

		_zpc.ai.OnDamaged();

		_zpc.OnDamage();
	}

	public void TryOverlap()
	{
		// Overlaps are counted so the zombie stays on MonsterPass until every overlap has
		// separated; two TryOverlap calls need two TrySeparate calls.
		_overlapCount++;
		if (0 < _overlapCount && gameObject.layer != LayerMask.NameToLayer("MonsterPass")) {
			gameObject.layer = LayerMask.NameToLayer("MonsterPass");
		}
	}

	public void TrySeparate()
	{
		// Unmatched separations are ignored so the count never drops below zero.
		if (0 >= _overlapCount) {
			return;
		}

		_overlapCount--;
		if (0 == _overlapCount && _existingLayer != gameObject.layer) {
			gameObject.layer = _existingLayer;
		}
	}

	public void OnDie()
	{
		_zpc.ai.OnDie();
		_zpc.ai.enabled = false;

		if (null != _zpc.zs) {
			_zpc.zs.OnDied();
		}
		_zpc.efx.OnDied();

		_zpc.skillCommander.CancelAll();
		_zpc.motor.StopWithTweener();
		_zpc.motor.enabled = false;
		_zpc.ctrl.enabled = false;
		for (int i = 0; i < _zpc.colliders.Count; i++) {
			_zpc.colliders[i].SetActive(false);
		}

		// The ragdolled body lies for a random 3 to 5 seconds.
		float time = MT19937.Range( 3.0f, 5.0f );

		Sequence seq = DOTween.Sequence();

		_zpc.ragdollHelper.SetRagdolled(true, true);

		BeHitParams p = _zpc.health.beHitParams;
		_zpc.ragdollHelper.AddForce(p.force, p.impactPos, p.impactDir);

		// The disappear effect starts 1.5 s in, alongside the ragdoll wait; after time seconds the
		// ragdoll is switched off, then the model sinks 0.5 units over 1.5 s while shaking, and
		// finally effects are reclaimed and the object is returned to the pool.
		seq.Append( DOVirtual.DelayedCall( time, () => { _zpc.ragdollHelper.SetRagdolled(false, false); } ) );
		seq.Join( DOVirtual.DelayedCall( 1.5f, _zpc.efx.OnDisappear) );
		seq.Append( _zpc.anim.transform.DOMoveY( -0.5f, 1.5f ).SetRelative(true).SetEase(Ease.InCirc) );
		seq.Join( _zpc.anim.transform.DOShakeRotation( 1.5f, 13 * 0.0375f, 20, 90.0f ) );
		seq.OnComplete( () => {
			_zpc.efx.RestoreEffects();
			GameMgr.Instance.reuseMgr.Disuse(gameObject);
		});

		_zpc.OnDie();
	}

	public static int InitialZombieHP(GameEnums monsterType, int stageID)
	{
		// Falls back to 10 HP when the stage or the monster type has no entry in the table.
		int HP = 10;
		Dictionary<GameEnums, int> hpTbl = null;
		if (!GameMgr.Instance.dataMgr.monsterHPTbl.TryGetValue(stageID, out hpTbl)) {
			return HP;
		}
		int tblHP;
		if (!hpTbl.TryGetValue(monsterType, out tblHP)) {
			return HP;
		}

		return tblHP;
	}
}
