/*
 * Shows the hero's equipped ranged weapon model. Ready stores the property cache and equips, and
 * OnEnable equips again. DoEquip checks the slots in order and equips the first that resolves to
 * an inventory item: EquipWeapon loads the model asynchronously, replaces any earlier instance,
 * parents it under the shotgun or normal pivot, places it at the gun's grab point and sets the
 * animator's ranged-weapon category.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Controller에서 멤버 설정을 제어
/// </summary>
public class HeroSummary : MonoBehaviour
{
    // 弐: Cache
    private HeroPropertyCache hpc;

    // 参: Resource
    private GameObject _goRngWeapon;

    // 肆: Property
    private GameEnums[] eEquipSlots = new GameEnums[] { GameEnums.eSlotRangePrimary, GameEnums.eSlotRangeSecondary, GameEnums.eSlotMeleePrimary };

	// 六: Function
    public void Ready(HeroPropertyCache thatHPC)
    {
        hpc = thatHPC;
        DoEquip();
    }

    private void DoEquip()
    {
        // OnEnable can run before Ready, when hpc is still null; equipping then waits for Ready.
        if (null == hpc) { return; }
        if (Singleton<GameMgr>.Instance.sgMgr == null) { return; }

        for (int i = 0; i < eEquipSlots.Length; ++i)
        {
            string invSerialKey = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot(eEquipSlots[i]);
            InvItem selectedItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK(invSerialKey);
            if (selectedItem == null) { continue; }

            StartCoroutine(EquipWeapon(selectedItem.id));
            // Stops at the first slot with an item, even if that item's id has no ranged-weapon
            // data, in which case EquipWeapon leaves the current model in place.
            break;
        }
    }

    /// <summary>
    /// 활성화될 때 장비를 다시 장착
    /// </summary>
    private void OnEnable()
    {
        DoEquip();
    }

    /// <summary>
    /// 사격 무기 장착
    /// </summary>
    /// <returns></returns>
    private IEnumerator EquipWeapon(int weaponID)
    {
        WeaponRangeData wpnRngData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>(weaponID);
        if (wpnRngData == null) { yield break; }

        GameObject prefabRngWpn = null;
        // The callback stores the loaded prefab; the rest runs only after the load coroutine
        // finishes.
        yield return StartCoroutine(GameMgr.LoadResourceAsync(wpnRngData.prefabPathModel, (GameObject go) => { prefabRngWpn = go; }));

        GameObject goRngWpn = Instantiate(prefabRngWpn, Vector3.zero, Quaternion.identity);
        // The old model is destroyed only after the new one is instantiated, so a failed data
        // lookup above keeps the previous weapon.
        Destroy(_goRngWeapon);
        _goRngWeapon = goRngWpn;
        _goRngWeapon.name = GHelper.TryStringFormat("{0}_lv{1}", weaponID, 1);      // 무기의 레벨 값을 저장하는 곳이 없음.

        if (wpnRngData.HasProperty(GameEnums.eGunSG))
        {
            _goRngWeapon.transform.SetParent(hpc.beh.trSGWeaponPivot);
        }
        else
        {
            _goRngWeapon.transform.SetParent(hpc.beh.trNormalWeaponPivot);
        }

        GunEFX gunEFX = _goRngWeapon.GetComponent<GunEFX>();
        _goRngWeapon.transform.localPosition = gunEFX.trGrab.localPosition;
        // An identity grab rotation counts as unset, and the model is instead turned 90 degrees
        // about the vertical axis.
        if (Quaternion.identity != gunEFX.grabRotation)
        {
            _goRngWeapon.transform.localRotation = gunEFX.grabRotation;
        }
        else
        {
            _goRngWeapon.transform.localRotation = Quaternion.Euler(Vector3.up * 90f);
        }

        // The gun-type property within the eGunBegin to eGunEnd range picks the animator category,
        // and playing the idle hub state afterwards restarts the animator from there with the new
        // category.
        GameEnums gunType = wpnRngData.GetPropertyByRange(GameEnums.eGunBegin, GameEnums.eGunEnd);
        hpc.anim.SetInteger(HeroStateMachine.hashRangeWeaponCate, HeroStateMachine.GetRangeWeaponCate(gunType));
        hpc.anim.Play(HeroStateMachine.stateIdleHub);
    }
}
