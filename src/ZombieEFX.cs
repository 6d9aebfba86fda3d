/*
 * Plays pooled particle effects and a short material tint in response to zombie events raised
 * elsewhere. Damage effects are spawned with this transform, and RestoreEffects returns every
 * child of this transform to the reuse manager. Death, disappear and kick effects go under the
 * shared etcParent instead.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ZombieEFX : MonoBehaviour
{
	private ZombiePropertyCache _zpc;

	public GameObject _prefabNormalDamage;
	public GameObject _prefabWeakDamage;
	public GameObject _prefabOverkill;
	public GameObject _prefabDie;
	public GameObject _prefabDisappear;
	public GameObject _prefabKickHitEffect;
	public GameObject _prefabEFCritical;
	public GameObject _prefabEFPenetration;

	public Material _beAttackCritical;
	public Material _beAttackNormal;
	public float _tintTime = 0.0666f;

	private Tween _materialTweener;
	private List<GameObject> _reuseGoList = new List<GameObject>();

	void Awake()
	{
		// Searched from the root because this component can sit on a child of the zombie.
		_zpc = transform.root.GetComponentInChildren<ZombiePropertyCache>();
	}

	public void Ready()
	{
		_zpc.mr.material = _zpc.matBase;
	}

	public void RestoreEffects()
	{
		// Children are gathered into a list before any Disuse call, so enumeration of the
		// transform finishes before objects are handed back.
		foreach (Transform child in transform) {
			_reuseGoList.Add(child.gameObject);
		}
		// While the game is quitting nothing is returned, but the list is still cleared.
		if (!GameMgr.isQuitting) {
			foreach( GameObject go in _reuseGoList) {
				GameMgr.Instance.reuseMgr.Disuse(go);
			}
		}
		_reuseGoList.Clear();
	}

	public void OnDamaged()
	{
		BeHitParams p = _zpc.health.beHitParams;

		// Overkill needs a killing blow whose share of max health exceeds overkillPercent; with 30
		// damage, 100 max and 0.25 the share is 0.3, so it shows. The float cast keeps 30 / 100
		// from becoming 0.
		bool visibleOverkill = _zpc.health.IsDead() && GameMgr.Instance.dataMgr.conf.overkillPercent < (float)p.dmgAmt / _zpc.health.maxHealthAmt;
		// Critical, penetration and overkill effects can play together and replace the ordinary
		// weak or normal damage effect.
		if ( p.isCritical || p.isPenetration || visibleOverkill ) {
			if (null != _prefabEFCritical && true == p.isCritical ) {
				GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabEFCritical, transform.position, transform.rotation);
				GHelper.PlayByParticleSystem(goEF, transform);
			}
			if (null != _prefabEFPenetration && true == p.isPenetration ) {
				GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabEFPenetration, transform.position, transform.rotation);
				GHelper.PlayByParticleSystem(goEF, transform);
			}
			if (null != _prefabOverkill && true == visibleOverkill ) {
				GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabOverkill, transform.position, transform.rotation);
				GHelper.PlayByParticleSystem(goEF, transform);
			}
		} else {
			// Weak damage means pistol, SMG or SG bullets, or any kick.
			bool weakDamage = ( p.dmgOwner1 == GameEnums.eDamageOwnerBullet && (p.dmgOwner2 == GameEnums.eGunPistol || p.dmgOwner2 == GameEnums.eGunSMG || GameEnums.eGunSG == p.dmgOwner2) ) || ( GameEnums.eDamageOwnerKick == p.dmgOwner1 );

			if (true == weakDamage) {
				if (null != _prefabWeakDamage) {
					GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabWeakDamage, transform.position, transform.rotation);
					GHelper.PlayByParticleSystem(goEF, transform);
				}
			} else {
				if (null != _prefabNormalDamage) {
					GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabNormalDamage, transform.position, transform.rotation);
					GHelper.PlayByParticleSystem(goEF, transform);
				}
			}
		}


		// Only a living zombie is tinted.
		if (false == _zpc.health.IsDead()) {
			_zpc.mr.material = _zpc.matBase;
			// Kill(false) drops a pending restore without running it, so the fresh tint gets its
			// full _tintTime, 0.0666 s by default, before OnRecoverMaterial resets it.
			if (null != _materialTweener && false == _materialTweener.IsComplete()) {
				_materialTweener.Kill(false);
			}

			if (p.isCritical && null != _beAttackCritical ) {
				_zpc.mr.material = _beAttackCritical;
			} else if( null != _beAttackNormal  ) {
				_zpc.mr.material = _beAttackNormal;
			}

			_materialTweener = DOVirtual.DelayedCall( _tintTime, OnRecoverMaterial );
		}
	}
		
	public void OnDied()
	{
		if (null != _prefabDie) {
			GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabDie, transform.position, transform.rotation);
			GHelper.PlayByParticleSystem(goEF, GameMgr.Instance.parentMgr.etcParent);
		}
	}

	public void OnDisappear()
	{
		if (null != _prefabDisappear) {
			GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabDisappear, _zpc.boneSpineTr.position, Quaternion.identity);
			GHelper.PlayByParticleSystem(goEF, GameMgr.Instance.parentMgr.etcParent);
		}
	}

	public void OnKickHitEffect()
	{
		if (null != _prefabKickHitEffect) {
			Vector3 v = Vector3.zero;
			// The effect is offset randomly by up to 0.2 sideways and between 0.1 and 0.4 below
			// this position.
			v.x = MT19937.Range(-0.2f, 0.2f);
			v.y = MT19937.Range(-0.1f, -0.4f);
			GameObject goEF = GameMgr.Instance.reuseMgr.Use(_prefabKickHitEffect, transform.position + v, Quaternion.identity);
			GHelper.PlayByParticleSystem(goEF, GameMgr.Instance.parentMgr.etcParent);
		}
	}
		
	private void OnRecoverMaterial()
	{
		if (null != _zpc) {
			_zpc.mr.material = _zpc.matBase;
		}
	}
}
