using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's shared helpers.
/// </summary>
public static class GHelper
{
	public static string GetUniqueSerialKey()
	{
		return Guid.NewGuid().ToString();
	}

	public static long GetUnixTimestampWithUtc()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static long ToUnixTimeByDateTimeUtc(DateTime dateTimeUtc)
	{
		return new DateTimeOffset(dateTimeUtc.ToUniversalTime()).ToUnixTimeSeconds();
	}

	public static DateTime ToDateTimeUtcByUnixTime(long unixTime)
	{
		return DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime;
	}

	/// <summary>
	/// Today's local date as yyyyMMdd, so a later day is always a larger section.
	/// </summary>
	public static long TimeSectionByLocal()
	{
		return long.Parse(DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The value under key, converted to T; false with the default when the key is missing or does not
	/// convert.
	/// </summary>
	public static bool DicToObject<T>(Dictionary<string, object> dic, string key, T defaultValue, out T value)
	{
		value = defaultValue;
		object found;
		if (null == dic || false == dic.TryGetValue(key, out found) || null == found)
		{
			return false;
		}
		try
		{
			value = (found is T) ? (T)found : (T)Convert.ChangeType(found, typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	public static T DicToObject<T>(Dictionary<string, object> dic, string key, T defaultValue)
	{
		T value;
		DicToObject(dic, key, defaultValue, out value);
		return value;
	}

	/// <summary>
	/// string.Format that gives the format itself back when the arguments do not fit it.
	/// </summary>
	public static string TryStringFormat(string format, params object[] args)
	{
		try
		{
			return string.Format(format, args);
		}
		catch (FormatException)
		{
			return format;
		}
	}

	/// <summary>
	/// Fisher-Yates shuffle in place; range(min, max) gives an index from min up to, not including, max.
	/// </summary>
	public static void Shuffle(List<int> list, Func<int, int, int> range)
	{
		for (int i = list.Count - 1; 0 < i; --i)
		{
			int j = range(0, i + 1);
			int tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// The soft currency that the next level of the item's ability costs: the price on its current level's
	/// row, or 0 when there is no such row.
	/// </summary>
	public static int GetLvUpPriceByAbilUseItem(int itemID)
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		ItemData itemData = gameMgr.dataMgr.GetItemDataByID<ItemData>(itemID);
		if (null == itemData)
		{
			return 0;
		}
		GameEnums abilType = itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		ItemLv itemLv = gameMgr.dataMgr.GetItemLvData<ItemLv>(abilType, gameMgr.sgMgr.GetLvAtAbilUseItem(abilType));
		return (null == itemLv) ? 0 : itemLv.upgradePrice.GetValue();
	}

	/// <summary>
	/// Plays the object's tweeners from their start.
	/// </summary>
	public static void BeginUITweener(GameObject go)
	{
		foreach (UITweener tweener in go.GetComponents<UITweener>())
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}

	/// <summary>
	/// Seconds as hours:minutes:seconds; empty once the time has run out.
	/// </summary>
	public static string LeftTimeString(long seconds)
	{
		return (0 >= seconds) ? string.Empty : string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// Relabels the screen in the current language: each label named after a language key shows its text, and
	/// each active part that words its own labels does so again (OnChangedLang).
	/// </summary>
	public static IEnumerator ChangeLanguage(Transform root)
	{
		DataMgr dataMgr = Singleton<GameMgr>.Instance.dataMgr;
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
		{
			string text = dataMgr.GetLangWithOutLog(label.name);
			if (text != label.name)
			{
				label.text = text;
			}
		}
		root.BroadcastMessage("OnChangedLang", SendMessageOptions.DontRequireReceiver);
		yield break;
	}

	/// <summary>
	/// The bullets one pull of the trigger fires: the pellets of a shot, times the shots of a burst.
	/// </summary>
	public static int CountATKPerFire(WeaponRangeData weaponData)
	{
		return weaponData.bullet * Math.Max(1, weaponData.burst);
	}

	/// <summary>
	/// The largest (or smallest) value of a field over every gun of the item table.
	/// </summary>
	public static T GetMinMaxOfRangeWeapon<T>(string fieldName, bool isMax) where T : IComparable<T>
	{
		var field = typeof(WeaponRangeData).GetField(fieldName);
		bool found = false;
		T result = default(T);
		Singleton<GameMgr>.Instance.dataMgr.ForEachItemPack((item) =>
		{
			if (item is WeaponRangeData)
			{
				T value = (T)field.GetValue(item);
				if (false == found || (isMax ? 0 < value.CompareTo(result) : 0 > value.CompareTo(result)))
				{
					result = value;
				}
				found = true;
			}
		});
		return result;
	}

	public static string XmlInnerTextOrEmpty(this XmlElement element)
	{
		return (null == element) ? string.Empty : element.InnerText;
	}

	/// <summary>
	/// -1 for a negative value, else 1.
	/// </summary>
	public static int CheckSign(float value)
	{
		return (0f > value) ? -1 : 1;
	}

	/// <summary>
	/// Puts an effect from the pool under parent and plays its particle systems.
	/// </summary>
	public static void PlayByParticleSystem(GameObject fx, Transform parent)
	{
		fx.transform.SetParent(parent);
		foreach (ParticleSystem ps in fx.GetComponentsInChildren<ParticleSystem>(true))
		{
			ps.Play();
		}
	}

	/// <summary>
	/// Tosses a dropped thing up and aside.
	/// </summary>
	public static void ActionDropPropItem(Rigidbody rigid, float power)
	{
		rigid.isKinematic = false;
		rigid.AddForce(new Vector3(MT19937.Range(-0.5f, 0.5f), 1f, 0f) * power, ForceMode.Impulse);
	}

	//--------------------------------------------------------------------//
	// Damage: a hit lands on a live zombie's "MonsterDamage" collider or on the hero's "PlayerDamage"
	// collider, each a child of the body's root.
	//--------------------------------------------------------------------//

	private static ZombiePropertyCache LiveZombie(Collider c)
	{
		if (false == c.CompareTag("MonsterDamage"))
		{
			return null;
		}
		ZombiePropertyCache zpc = c.transform.parent.GetComponent<ZombiePropertyCache>();
		return (null == zpc || zpc.health.IsDead()) ? null : zpc;
	}

	private static HeroPropertyCache LiveHero(Collider c)
	{
		if (false == c.CompareTag("PlayerDamage"))
		{
			return null;
		}
		HeroPropertyCache hpc = c.transform.parent.GetComponent<HeroPropertyCache>();
		return (null == hpc || hpc.health.IsDead()) ? null : hpc;
	}

	private static BeHitParams Hit(GameEnums owner1, GameEnums owner2, int dmgAmt, float force, Vector3 impactPos, Vector3 impactDir)
	{
		return new BeHitParams { dmgOwner1 = owner1, dmgOwner2 = owner2, dmgAmt = dmgAmt, force = force, impactPos = impactPos, impactDir = impactDir };
	}

	private static void HitZombie(ZombiePropertyCache zpc, BeHitParams p, float knockBack, bool isMelee)
	{
		zpc.health.OnBeHit(p);
		zpc.motor.KnockBack(knockBack, p.impactDir.x, isMelee);
	}

	/// <summary>
	/// The gear boost takes its share off every hit on the hero.
	/// </summary>
	private static void HitHero(HeroPropertyCache hpc, BeHitParams p, float knockBack)
	{
		BuffGear gear = hpc.heroBuff.GetBuff<BuffGear>(HeroBuffTypes.eGear);
		if (null != gear)
		{
			p.dmgAmt = Mathf.RoundToInt(p.dmgAmt * (1f - gear.rate));
		}
		hpc.health.OnBeHit(p);
		hpc.motor.KnockBack(knockBack, p.impactDir.x, 0.2f);
	}

	/// <summary>
	/// The hero's attack, raised by the damage-up buff while it lasts.
	/// </summary>
	private static int HeroAtk(int atk)
	{
		HeroPropertyCache hpc = Singleton<GameMgr>.Instance.heroPropertyCache;
		BuffPowerSkull powerSkull = (null == hpc) ? null : hpc.heroBuff.GetBuff<BuffPowerSkull>(HeroBuffTypes.ePowerSkull);
		return (null == powerSkull) ? atk : Mathf.RoundToInt(atk * (1f + powerSkull.atkRate));
	}

	/// <summary>
	/// A bullet: its gun level's attack, doubled on a critical (the gun's rate plus the hero level's, in
	/// percent); a target it has pierced is not hit again.
	/// </summary>
	public static void CollidePlayerBullet(Bullet bullet, Collider c)
	{
		ZombiePropertyCache zpc = LiveZombie(c);
		int targetID = (null == zpc) ? 0 : zpc.gameObject.GetInstanceID();
		if (null == zpc || bullet.IsPenetrationTarget(targetID))
		{
			return;
		}
		bool isCritical = MT19937.Range(0, 100) < bullet.wrd.crtRate + bullet.heroLv.critical;
		BeHitParams p = Hit(GameEnums.eDamageOwnerBullet, bullet.wrd.GetPropertyByRange(GameEnums.eGunBegin, GameEnums.eGunEnd),
			HeroAtk(bullet.wlv.atk) * (isCritical ? 2 : 1), bullet.wrd.knockBack, bullet.transform.position, bullet.transform.forward);
		p.isCritical = isCritical;
		p.isPenetration = bullet.TryPenetrate(targetID);
		HitZombie(zpc, p, bullet.wrd.knockBack, false);
	}

	/// <summary>
	/// A kick: a kickable projectile flies back; a zombie takes the kick's level attack plus the hero
	/// level's melee attack.
	/// </summary>
	public static void CollidePlayerMelee(AttackMeleeBox box, Collider c)
	{
		MeleeWeapon melee = box.melee;
		Vector3 dir = melee.transform.forward;
		ThrowerProjectile tp = c.GetComponentInParent<ThrowerProjectile>();
		if (null != tp && tp.TryBeHit(new Vector3(dir.x * 10f, 3f, 0f)))
		{
			melee.OnResult(GameEnums.eThrowerProjectile, tp.gameObject);
			return;
		}
		BoomerHead head = c.GetComponentInParent<BoomerHead>();
		if (null != head && ProjectileStep.eProjectileKickable == head.ownerProjectileStep)
		{
			head.TryThrowByMelee(new Vector3(dir.x * 8f, 3f, 0f));
			melee.OnResult(GameEnums.eBoomerHead, head.gameObject);
			return;
		}
		ZombiePropertyCache zpc = LiveZombie(c);
		if (null == zpc)
		{
			return;
		}
		int atk = ((null == melee.weaponLv) ? melee.property.atk : melee.weaponLv.atk) + Singleton<GameMgr>.Instance.heroPropertyCache.lv.meleeAtk;
		HitZombie(zpc, Hit(GameEnums.eDamageOwnerKick, melee.property.GetPropertyByRange(GameEnums.eMeleeBegin, GameEnums.eMeleeEnd),
			HeroAtk(atk), melee.property.knockBack, box.transform.position, dir), melee.property.knockBack, true);
		Singleton<GameMgr>.Instance.missionMgr.WriteAboutKickZombie(zpc.pty.zombieType);
		melee.OnResult(zpc.pty.zombieType, zpc.gameObject);
	}

	/// <summary>
	/// A grenade's blast: its attack to every zombie in it, pushed away from it; each kill counts toward
	/// its slow motion.
	/// </summary>
	public static void CollideGrenadeExplosion(Grenade grenade, Collider c)
	{
		ZombiePropertyCache zpc = LiveZombie(c);
		if (null == zpc)
		{
			return;
		}
		Vector3 dir = (zpc.transform.position - grenade.transform.position).normalized;
		HitZombie(zpc, Hit(GameEnums.eDamageOwnerGrenade, GameEnums.eThrowBaseGrenade, HeroAtk(grenade.atk), grenade.force, grenade.transform.position, dir), grenade.knockback, false);
		if (zpc.health.IsDead())
		{
			grenade.TrySlowMotion(1);
		}
	}

	/// <summary>
	/// A kicked boomer head's splash: a share of the boomer's health to every zombie in it.
	/// </summary>
	public static void CollideBoomerHead(BoomerHead head, Collider c)
	{
		ZombiePropertyCache zpc = LiveZombie(c);
		if (null == zpc)
		{
			return;
		}
		Vector3 dir = (zpc.transform.position - head.transform.position).normalized;
		HitZombie(zpc, Hit(GameEnums.eDamageOwnerBoomerHead, GameEnums.eBoomerHead, Mathf.CeilToInt(head.boomerHealthAmt * head.splashDamageRate), head.ragdollForce, head.transform.position, dir), head.knockBack, false);
	}

	/// <summary>
	/// A boomer's explosion: its attack to the hero, a share of it to other zombies.
	/// </summary>
	public static void CollideBoomerExplosion(SkillBoomerExplosion explosion, Collider c)
	{
		ZombiePropertyCache owner = explosion.GetComponentInParent<ZombiePropertyCache>();
		Vector3 pos = explosion.transform.position;
		HeroPropertyCache hpc = LiveHero(c);
		if (null != hpc)
		{
			HitHero(hpc, Hit(GameEnums.eDamageOwnerBoomerExplosion, owner.pty.zombieType, owner.pty.atk, explosion.ragdollForce, pos, (hpc.transform.position - pos).normalized), 1f);
			return;
		}
		ZombiePropertyCache zpc = LiveZombie(c);
		if (null != zpc && zpc != owner)
		{
			HitZombie(zpc, Hit(GameEnums.eDamageOwnerBoomerExplosion, owner.pty.zombieType, Mathf.CeilToInt(owner.pty.atk * explosion.zombieDamageFactor), explosion.ragdollForce, pos, (zpc.transform.position - pos).normalized), 1f, false);
		}
	}

	/// <summary>
	/// A thrower's projectile hurts the hero on its way; kicked back, it hurts a zombie. True when it hit.
	/// </summary>
	public static bool CollideThrowerProjectile(ThrowerProjectile tp, Collider c)
	{
		Vector3 pos = tp.transform.position;
		if (ProjectileStep.eProjectileHit == tp.ownerProjectileStep)
		{
			HeroPropertyCache hpc = LiveHero(c);
			if (null == hpc)
			{
				return false;
			}
			HitHero(hpc, Hit(GameEnums.eDamageOwnerZombie, GameEnums.eThrowerProjectile, tp.characterDamage, -1f, pos, (hpc.transform.position - pos).normalized), 0.5f);
			return true;
		}
		if (ProjectileStep.eProjectileKicked == tp.ownerProjectileStep)
		{
			ZombiePropertyCache zpc = LiveZombie(c);
			if (null == zpc)
			{
				return false;
			}
			HitZombie(zpc, Hit(GameEnums.eDamageOwnerKick, GameEnums.eThrowerProjectile, tp.monsterDamage, 10f, pos, (zpc.transform.position - pos).normalized), 1f, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A zombie's attack: the zombie kind's attack to the hero, pushed away from it. True when it hit.
	/// </summary>
	public static bool CollideZombieAttack(SkillCommand attack, Collider c)
	{
		HeroPropertyCache hpc = LiveHero(c);
		if (null == hpc)
		{
			return false;
		}
		ZombiePropertyCache owner = attack.GetComponentInParent<ZombiePropertyCache>();
		Vector3 dir = owner.transform.forward;
		HitHero(hpc, Hit(GameEnums.eDamageOwnerZombie, owner.pty.zombieType, owner.pty.atk, 1f, attack.transform.position, dir), 0.5f);
		return true;
	}

	/// <summary>
	/// A spike barrier hurts the hero or a zombie that runs into it. True when it hit.
	/// </summary>
	public static bool CollideSpike(BarrierAttack spike, Collider c)
	{
		Vector3 pos = spike.transform.position;
		HeroPropertyCache hpc = LiveHero(c);
		if (null != hpc)
		{
			HitHero(hpc, Hit(GameEnums.eDamageOwnerSpike, GameEnums.eBarrierSpike, spike.atkForPlayer, spike.atkPower, pos, (hpc.transform.position - pos).normalized), spike.knockBack);
			return true;
		}
		ZombiePropertyCache zpc = LiveZombie(c);
		if (null != zpc)
		{
			HitZombie(zpc, Hit(GameEnums.eDamageOwnerSpike, GameEnums.eBarrierSpike, spike.atkForMonster, spike.atkPower, pos, (zpc.transform.position - pos).normalized), spike.knockBack, false);
			return true;
		}
		return false;
	}
}
