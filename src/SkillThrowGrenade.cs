using System;
using UnityEngine;

/// <summary>
/// The hero's grenade: a number of throws from the equipped throw item, each throw a grenade from the pool
/// toward the front, exploding on the ground.
/// </summary>
public class SkillThrowGrenade : SkillCommand
{
	public event Action<SkillCommand> onRefill = (sc) => { };

	public GameObject prefabGrenade;
	public int maxThrowCount = 3;
	/// <summary>How far ahead the grenade lands, and its speed along x.</summary>
	public float throwDist = 5f;
	public float throwVelocity = 8f;

	public int throwCount { get; private set; }
	public bool canThrow { get { return 0 < throwCount && 0f >= coolTime && false == HasFlag(SCFlags.eSCReady | SCFlags.eSCActive); } }

	private HeroPropertyCache _hpc;
	private int _atk;

	public void ReadyThrowGrenade(HeroPropertyCache hpc, InvItem invItem)
	{
		_hpc = hpc;
		WeaponLv weaponLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv(invItem.id, invItem.lv);
		_atk = (null == weaponLv) ? 0 : weaponLv.atk;
		throwCount = maxThrowCount;
		onBeginCmd += (sc) => { --throwCount; };
	}

	public void Refill()
	{
		throwCount = maxThrowCount;
		onRefill(this);
	}

	public override void ActionSkill()
	{
		base.ActionSkill();
		GameObject goGrenade = Singleton<GameMgr>.Instance.reuseMgr.Use(prefabGrenade, transform.position, Quaternion.identity);
		goGrenade.transform.SetParent(Singleton<GameMgr>.Instance.parentMgr.etcParent);
		Grenade grenade = goGrenade.GetComponent<Grenade>();
		grenade.Ready(skillData, transform.position);
		Vector3 target = _hpc.transform.position + _hpc.transform.forward * throwDist;
		grenade.TryThrowToTarget(target, throwVelocity, 0f, _atk);
	}
}
