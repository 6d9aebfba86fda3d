using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hero's kick: its attack box acts for the weapon's hit time, the hero is held meanwhile, and the
/// weapon cools down before the next kick.
/// </summary>
public class MeleeWeapon : MonoBehaviour
{
	public event Action onBegin = () => { };
	public event Action onEnd = () => { };
	/// <summary>What a kick hit: a zombie kind or a projectile, and its object.</summary>
	public event Action<GameEnums, GameObject> onResult = (target, goTarget) => { };

	public AttackMeleeBox attackBox;

	public WeaponMeleeData property { get; private set; }
	public WeaponLv weaponLv { get; private set; }
	public bool isHold { get; private set; }

	private float _coolTime;

	public void SetPropertyByID(int itemID)
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		property = gameMgr.dataMgr.GetItemDataByID<WeaponMeleeData>(itemID);
		InvItem invItem = gameMgr.sgMgr.FindInvItemByID(itemID);
		weaponLv = gameMgr.dataMgr.GetWeaponLv(itemID, (null == invItem) ? 1 : invItem.lv);
		attackBox.SetProperty(this);
		attackBox.gameObject.SetActive(false);
	}

	public bool CanUse()
	{
		return 0f >= _coolTime;
	}

	public void ResetCoolTime()
	{
		_coolTime = 0f;
	}

	/// <summary>
	/// Kicks are always to the front: the hero turns before kicking behind.
	/// </summary>
	public bool IsFront()
	{
		return true;
	}

	public bool TryKick()
	{
		if (false == CanUse())
		{
			return false;
		}
		_coolTime = property.coolTime;
		isHold = true;
		onBegin();
		attackBox.gameObject.SetActive(true);
		DOVirtual.DelayedCall(property.hitTime, () =>
		{
			attackBox.gameObject.SetActive(false);
			isHold = false;
			onEnd();
		});
		return true;
	}

	public void OnResult(GameEnums target, GameObject goTarget)
	{
		onResult(target, goTarget);
	}

	void Update()
	{
		if (0f < _coolTime)
		{
			_coolTime -= Time.deltaTime;
		}
	}
}
