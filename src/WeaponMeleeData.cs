/// <summary>
/// A melee weapon's row of the item table. The weapon screen reads every weapon as a gun's row, so it
/// holds a gun's fields too.
/// </summary>
public class WeaponMeleeData : WeaponRangeData
{
	public int atk;
	/// <summary>How long a kick's box acts, the wait before the next kick, and how long it keeps the gun
	/// from firing, in seconds; the push is the gun row's knockBack.</summary>
	public float hitTime;
	public float coolTime;
	public float rangeDelayTime;
}
