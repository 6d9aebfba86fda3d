using System;

/// <summary>
/// A zombie kind's numbers, set on its prefab: its kind, walking speed, how much of a melee or ranged push
/// it takes, the damage of its attack, the soft currency it drops and the chance that it drops an item.
/// </summary>
[Serializable]
public class ZombieProperty
{
	public GameEnums zombieType;
	public float velocity = 1f;
	public float kbMeleeRate = 1f;
	public float kbRangeRate = 1f;
	public int atk = 10;
	public int dropMoney = 10;
	public float dropItemRate = 0.2f;
}
