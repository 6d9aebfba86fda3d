/*
 * Gathers the per-side statistics that every hero AI state reads: zombie and kickable-projectile
 * counts by range, nearest distances and pickable item counts. The stats are rebuilt from scratch
 * by UpdateAttackableStat and UpdateItemStat, so a state must call them before reading the fields.
 * Thrown projectiles and boomer heads are tracked in a list through the creation events hooked in
 * Ready. Each projectile's change and disable events remove or untrace it, and Finish unhooks all
 * of this.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Range counts for the zombies and projectiles on one side of the hero. Distances are absolute x
/// offsets, and each count is rebuilt on every UpdateAttackableStat.
/// </summary>
[System.Serializable]
public class AttackableStat
{
	public int fireRangeCount;
	public int meleeRangeCount;
	public int throwRangeCount;
	public int dangerRangeCount;
	public int projectileHitRangeCount;
	public int kickableProjectileCount;
	public float nearestDist;
	public int meleeZombieCount;

	/// <summary>
	/// Danger-range and projectile-hit-range counts are left out of both totals.
	/// </summary>
	public int totalCount { get { return fireRangeCount + meleeRangeCount + throwRangeCount; } }
	public int totalCountWithoutThrowRange { get { return fireRangeCount + meleeRangeCount; } }

	public void Reset()
	{
		fireRangeCount = 0;
		meleeRangeCount = 0;
		throwRangeCount = 0;
		projectileHitRangeCount = 0;
		kickableProjectileCount = 0;
		meleeZombieCount = 0;
		dangerRangeCount = 0;
		// The 1000 sentinel makes any real distance replace it, and it keeps an empty side from
		// ever looking nearer than a side that has a zombie.
		nearestDist = 1000f;
	}
};

[System.Serializable]
public class ItemStat
{
	public float nearestDist;
	public int count;

	public void Reset()
	{
		// The 10000 sentinel makes the first pickable item on a side always become its nearest.
		nearestDist = 10000f;
		count = 0;
	}
}

public class HeroAIStageStatSystem
{
	private HeroAutoPlay autoPlay;

	public AttackableStat lAttackableStat = new AttackableStat();
	public AttackableStat rAttackableStat = new AttackableStat();
	public ItemStat leftItemStat = new ItemStat();
	public ItemStat rightItemStat = new ItemStat();

	/// <summary>
	/// The list holds the live thrower projectiles and boomer heads. Entries are added by the
	/// creation callbacks and removed by RemoveProjectile when they get kicked, disabled or
	/// finished.
	/// </summary>
	public List<IProjectile> projectiles = new List<IProjectile>();
	/// <summary>
	/// Zero means no projectile is being traced. It is set when a thrower projectile is created and
	/// cleared when that projectile gets kicked, kickable or disabled, or when
	/// StopToTraceProjectile is called.
	/// </summary>
	public int tracingProjectileID { get; private set; }
	public float projectileAvoiderX { get; private set; }

	public int totalZombieCount { get { return (lAttackableStat.totalCount + rAttackableStat.totalCount); } }
	public int totalItemCount { get { return (leftItemStat.count + rightItemStat.count); } }
	public int totalMeleeZombieCount { get { return (lAttackableStat.meleeRangeCount + rAttackableStat.meleeRangeCount); } }
	/// <summary>
	/// Only fire and melee counts make a zombie attackable; zombies counted only in throw or danger
	/// range are not.
	/// </summary>
	public bool hasAttackableZombie 
	{
		get 
		{
			if (0 < lAttackableStat.fireRangeCount)
				return true;
			if (0 < rAttackableStat.fireRangeCount)
				return true;
			if (0 < lAttackableStat.meleeRangeCount)
				return true;
			if (0 < rAttackableStat.meleeRangeCount)
				return true;
			return false;
		} 
	}
	
	public int totalKickableProjectileCount { get { return (lAttackableStat.kickableProjectileCount + rAttackableStat.kickableProjectileCount); } }
	public int throwerZombieCount { get; private set; }

	public void Ready(HeroAutoPlay thatAutoPlay)
	{
		autoPlay = thatAutoPlay;
		// The creation events are hooked here and unhooked in Finish; each projectile's own events
		// are hooked in the creation callbacks.
		Singleton<GameMgr>.Instance.parentMgr.onCreatedThrowProjectile += OnCreatedThrowProjectile;
		Singleton<GameMgr>.Instance.parentMgr.onCreatedBoomerHead += OnCreatedBoomerHead;
	}

	public void Finish()
	{
		autoPlay = null;
		Singleton<GameMgr>.Instance.parentMgr.onCreatedThrowProjectile -= OnCreatedThrowProjectile;
		Singleton<GameMgr>.Instance.parentMgr.onCreatedBoomerHead -= OnCreatedBoomerHead;

		// Each pass removes the entry matching projectiles[0]'s id, which is at least that entry,
		// so the list shrinks until it is empty.
		while (0 < projectiles.Count)
		{
			RemoveProjectile(projectiles[0]);
		}
	}

	private void OnChangedProjectile(IProjectile thatProjectile)
	{
		// A kicked projectile is dropped from the list, while a kickable one stays so that it can
		// be counted and kicked; either way it is no longer traced.
		if (thatProjectile.ownerProjectileStep == ProjectileStep.eProjectileKicked || thatProjectile.ownerProjectileStep == ProjectileStep.eProjectileKickable)
		{
			if(thatProjectile.ownerProjectileStep == ProjectileStep.eProjectileKicked)
			{
				RemoveProjectile(thatProjectile);
			}

			if (thatProjectile.ownerInstanceID == tracingProjectileID)
				tracingProjectileID = 0;
		}
	}

	private void OnDisableProjectile(IProjectile thatProjectile)
	{
		RemoveProjectile(thatProjectile);
		if (thatProjectile.ownerInstanceID == tracingProjectileID)
			tracingProjectileID = 0;
	}

	public void RemoveProjectile(IProjectile thatProjectile)
	{
		int thatProjectileID = thatProjectile.ownerInstanceID;

		for (int i=0; i<projectiles.Count; i++)
		{
			if (projectiles[i].ownerInstanceID != thatProjectileID)
				continue;

			// The enum decides which concrete type to cast to, so that the handlers hooked in the
			// matching creation callback are the ones unhooked.
			if (thatProjectile.ownerGameEnum == GameEnums.eBoomerHead)
			{
				var boomer = thatProjectile as BoomerHead;
				boomer.onChanged -= OnChangedBoomerHead;
				boomer.onDisable -= OnDisableBoomerHead;
			}
			else if (thatProjectile.ownerGameEnum == GameEnums.eThrowerProjectile)
			{
				var thrower = thatProjectile as ThrowerProjectile;
				thrower.onChanged -= OnChangedThrowerProjectile;
				thrower.onDisable -= OnDisableThrowerProjectile;
			}

			projectiles.RemoveAt(i);
			break;
		}
	}

	public void OnCreatedThrowProjectile(ThrowerProjectile tp)
	{
		projectiles.Add(tp);

		tp.onChanged += OnChangedThrowerProjectile;
		tp.onDisable += OnDisableThrowerProjectile;

		tracingProjectileID = tp.GetInstanceID();
		// The avoid point is 1 unit past the danger zone in the throwing direction. For example, a
		// zone at x = 10 with throwingDir 1 gives 11.
		projectileAvoiderX = tp.goDangerZone.transform.position.x + 1f * tp.throwingDir;
		float leftBound = autoPlay.stageMgr.leftWall.transform.position.x + 5.5f;
		float rightBound = autoPlay.stageMgr.rightWall.transform.position.x - 5.5f;
		// If that point lies within 5.5 units of a wall, the point moves 1.5 units to the other
		// side instead. With a right bound of 10.5, the 11 above becomes 10 - 1.5 = 8.5.
		if (leftBound > projectileAvoiderX || projectileAvoiderX > rightBound)
		{
			projectileAvoiderX = tp.goDangerZone.transform.position.x + 1.5f * tp.throwingDir * -1f;
		}
	}

	public void OnChangedThrowerProjectile(ThrowerProjectile tp)
	{
		OnChangedProjectile(tp);
	}

	public void OnDisableThrowerProjectile(ThrowerProjectile tp)
	{
		OnDisableProjectile(tp);
	}

	public void OnCreatedBoomerHead(BoomerHead thatBoomerHead)
	{
		projectiles.Add(thatBoomerHead);
		thatBoomerHead.onChanged += OnChangedBoomerHead;
		thatBoomerHead.onDisable += OnDisableBoomerHead;
	}

	public void OnDisableBoomerHead(BoomerHead thatBoomerHead)
	{
		OnDisableProjectile(thatBoomerHead);
	}

	public void OnChangedBoomerHead(BoomerHead thatBoomerHead)
	{
		OnChangedProjectile(thatBoomerHead);
	}

	public void StopToTraceProjectile()
	{
		tracingProjectileID = 0;
	}

	public void UpdateAttackableStat(float adjustFireRange = 0f)
	{
		// Both sides are reset first, because UpdateZombieStat only raises the counts and lowers
		// the nearest distances.
		lAttackableStat.Reset();
		rAttackableStat.Reset();
		throwerZombieCount = 0;

		UpdateZombieStat(adjustFireRange);
		// The order matters: UpdateProjectileStat reads projectileHitRangeCount, which
		// UpdateZombieStat has just filled.
		UpdateProjectileStat();
	}

	private void UpdateZombieStat(float adjustFireRange)
	{
		// adjustFireRange widens or narrows the weapon's AI range; the default of 0 uses it as is.
		float fireRange = autoPlay.hpc.holster.curRngWpn.weaponData.rangeAI + adjustFireRange;
		float leftBound = autoPlay.stageMgr.leftWall.transform.position.x + autoPlay.wallDist;
		float rightBound = autoPlay.stageMgr.rightWall.transform.position.x - autoPlay.wallDist;
		for (int i = 0; i < autoPlay.stageMgr.activeZombies.Count; i++)
		{
			var zombie = autoPlay.stageMgr.activeZombies[i];
			// Airborne and dead zombies are skipped before any counting.
			if (false == zombie.motor.isGrounded)
				continue;

			if (zombie.health.IsDead())
				continue;

			// Throwers are counted within 7.5 units before the wall check, so a thrower near a
			// wall still counts here even though it is left out of the side stats.
			if (zombie.pty.zombieType == GameEnums.eZombieThrower || zombie.pty.zombieType == GameEnums.eZombieThrowerBoss)
			{
				if (7.5f >= Mathf.Abs(zombie.transform.position.x - autoPlay.hpc.transform.position.x))
				{
					throwerZombieCount++;
				}
			}

			// Zombies within wallDist of either wall are ignored for all side stats.
			if (zombie.transform.position.x < leftBound || rightBound < zombie.transform.position.x)
				continue;
			
			AttackableStat stat = rAttackableStat;
			// A zombie at exactly the hero's x goes to the right stat with a distance of 0. That
			// fails the 0 < dist melee test and falls inside meleeRange, so it is counted in
			// neither fire nor melee.
			float dist = zombie.transform.position.x - autoPlay.hpc.transform.position.x;
			if(dist < 0f)
			{
				stat = lAttackableStat;
				dist = Mathf.Abs(dist);
			}

			if(dist < stat.nearestDist)
			{
				stat.nearestDist = dist;
			}

			if (zombie.pty.zombieType != GameEnums.eZombieThrower && zombie.pty.zombieType != GameEnums.eZombieThrowerBoss)
			{
				stat.meleeZombieCount++;
			}

			// The range counts below overlap, so one zombie can raise projectile-hit, throw,
			// danger, fire or melee counts all at once.
			if (dist <= autoPlay.projectileHitRange)
			{
				stat.projectileHitRangeCount++;
			}

			if (dist <= autoPlay.throwRange)
			{
				stat.throwRangeCount++;
			}

			if(dist <= autoPlay.bothSideThrowRange)
			{
				stat.dangerRangeCount++;
			}
			
			float meleeRange = autoPlay.meleeRange;
			float fireMaxRange = fireRange;
			// Chargers in their attack state get a longer melee range. A crawler that is not in
			// its melee-hit state gets fireMaxRange equal to meleeRange, so it counts for melee
			// only and never for fire.
			if (zombie.pty.zombieType == GameEnums.eZombieCharger && zombie.ai.baseLayerState == ZombieAIBase.stateAttack)
			{
				meleeRange = autoPlay.meleeRangeCharger;
			}
			else if (zombie.pty.zombieType == GameEnums.eZombieChargerBoss && zombie.ai.baseLayerState == ZombieAIBase.stateAttack)
			{
				meleeRange = autoPlay.meleeRangeBossCharger;
			}
			else if (zombie.pty.zombieType == GameEnums.eZombieCrawler && zombie.ai.baseLayerState != ZombieAIBase.stateBeHitMelee)
			{
				fireMaxRange = meleeRange;
			}

			// Fire and melee do not overlap. With meleeRange 1.5 and fireRange 8, a zombie at 3
			// counts as fire, one at 1 counts as melee, and one at 9 counts as neither.
			if (meleeRange < dist && dist <= fireMaxRange)
			{
				stat.fireRangeCount++;
			}

			if (0f < dist && dist <= meleeRange)
			{
				stat.meleeRangeCount++;
			}
		}
	}

	private void UpdateProjectileStat()
	{
		for(int i=0; i<projectiles.Count; i++)
		{
			var projectile = projectiles[i];
			// Only kickable projectiles within meleeProjectileRange are counted.
			if (projectile.ownerProjectileStep != ProjectileStep.eProjectileKickable)
				continue;

			float dist = projectile.ownerTransform.position.x - autoPlay.hpc.transform.position.x;
			float distAbs = Mathf.Abs(dist);
			if (autoPlay.meleeProjectileRange < distAbs)
				continue;

			// A projectile within 0.2 units that lies behind the hero's facing is skipped; one
			// slightly in front, or further away on either side, is kept.
			if (0.2f >= distAbs)
			{
				if (0f < dist)
				{
					if (0f > autoPlay.hpc.transform.rotation.y)
					{
						continue;
					}
				}

				if (0f > dist)
				{
					if (0f < autoPlay.hpc.transform.rotation.y)
					{
						continue;
					}
				}
			}

			// A projectile is only counted when its side has a zombie in projectile-hit range; a
			// projectile at exactly the hero's x counts to the right.
			if (0f > dist && 0 < lAttackableStat.projectileHitRangeCount)
			{
				lAttackableStat.kickableProjectileCount++;
			}
			else if (0f <= dist && 0 < rAttackableStat.projectileHitRangeCount)
			{
				rAttackableStat.kickableProjectileCount++;
			}
		}
	}

	public void UpdateItemStat()
	{
		leftItemStat.Reset();
		rightItemStat.Reset();
		float leftBound = autoPlay.stageMgr.leftWall.transform.position.x + autoPlay.wallDist;
		float rightBound = autoPlay.stageMgr.rightWall.transform.position.x - autoPlay.wallDist;
		for (int i = 0; i < autoPlay.stageMgr.activePropItems.Count; i++)
		{
			var item = autoPlay.stageMgr.activePropItems[i];
			if (false == item.isPickable)
				continue;

			// Items within wallDist of a wall are ignored, matching the zombie filter.
			if (item.transform.position.x < leftBound || rightBound < item.transform.position.x)
				continue;

			float itemDist = Mathf.Abs(item.transform.position.x - autoPlay.hpc.transform.position.x);
			// An item at exactly the hero's x counts to the right side.
			if (autoPlay.hpc.transform.position.x <= item.transform.position.x)
			{
				rightItemStat.count++;
				if (itemDist < rightItemStat.nearestDist)
				{
					rightItemStat.nearestDist = itemDist;
				}
			}
			else
			{
				leftItemStat.count++;
				if (itemDist < leftItemStat.nearestDist)
				{
					leftItemStat.nearestDist = itemDist;
				}
			}
		}
	}
}
