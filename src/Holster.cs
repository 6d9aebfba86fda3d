using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero's guns from the equipped primary and secondary slots, one drawn at a time; its rotation is the
/// hero's aim.
/// </summary>
public class Holster : MonoBehaviour
{
	public RngWpn curRngWpn { get; private set; }

	private List<RngWpn> _weapons = new List<RngWpn>();
	private HeroPropertyCache _hpc;

	/// <summary>
	/// Makes the equipped guns, readies them with their levels and the extra-magazine boost, and draws the
	/// first.
	/// </summary>
	public IEnumerator Beginning()
	{
		_hpc = GetComponentInParent<HeroPropertyCache>();
		var gameMgr = Singleton<GameMgr>.Instance;
		foreach (GameEnums slot in new[] { GameEnums.eSlotRangePrimary, GameEnums.eSlotRangeSecondary })
		{
			InvItem invItem = gameMgr.sgMgr.FindInvItemBySK(gameMgr.sgMgr.GetEquipmentSlot(slot));
			WeaponRangeData data = (null == invItem) ? null : gameMgr.dataMgr.GetItemDataByID<WeaponRangeData>(invItem.id);
			if (null == data)
			{
				continue;
			}
			GameObject prefab = null;
			yield return StartCoroutine(GameMgr.LoadResourceAsync(data.prefabPathModel, (GameObject go) => { prefab = go; }));
			GameObject goRngWpn = Instantiate(prefab, Vector3.zero, Quaternion.identity);
			goRngWpn.transform.SetParent(data.HasProperty(GameEnums.eGunSG) ? _hpc.beh.trSGWeaponPivot : _hpc.beh.trNormalWeaponPivot, false);
			goRngWpn.transform.localPosition = goRngWpn.GetComponent<GunEFX>().trGrab.localPosition;
			goRngWpn.SetActive(false);

			RngWpn rngWpn = goRngWpn.GetComponent<RngWpn>();
			rngWpn.Ready(data, gameMgr.dataMgr.GetWeaponLv(data.id, invItem.lv), _hpc);
			BuffExMagazine exMagazine = _hpc.heroBuff.GetBuff<BuffExMagazine>(HeroBuffTypes.eExMagazine);
			if (null != exMagazine)
			{
				rngWpn.ApplyExMagRate(exMagazine.rate);
			}
			_hpc.beh.OnCreatedWeapon(rngWpn);
			_weapons.Add(rngWpn);
		}
		Draw(_weapons[0]);
	}

	private void Draw(RngWpn rngWpn)
	{
		if (null != curRngWpn)
		{
			curRngWpn.UnMounted();
			curRngWpn.gameObject.SetActive(false);
		}
		curRngWpn = rngWpn;
		curRngWpn.gameObject.SetActive(true);
		curRngWpn.Mounted();
		ChangeWeaponAnim(curRngWpn.weaponData.GetPropertyByRange(GameEnums.eGunBegin, GameEnums.eGunEnd));
	}

	/// <summary>
	/// The gun that a swap would draw, or null with only one.
	/// </summary>
	public RngWpn GetNextWeapon()
	{
		if (2 > _weapons.Count)
		{
			return null;
		}
		return _weapons[(_weapons.IndexOf(curRngWpn) + 1) % _weapons.Count];
	}

	public bool NextDrawWeapon()
	{
		RngWpn next = GetNextWeapon();
		if (null == next)
		{
			return false;
		}
		Draw(next);
		return true;
	}

	/// <summary>
	/// Loads every gun's reserve by rate of its maximum; with all, the magazines are filled too.
	/// </summary>
	public void LoadByRate(float rate, bool all)
	{
		foreach (RngWpn rngWpn in _weapons)
		{
			rngWpn.LoadByRate(rate);
			if (all)
			{
				rngWpn.FillToMag();
			}
		}
	}

	public void ChangeWeaponAnim(GameEnums gunType)
	{
		_hpc.anim.SetInteger(HeroStateMachine.hashRangeWeaponCate, HeroStateMachine.GetRangeWeaponCate(gunType));
	}
}
