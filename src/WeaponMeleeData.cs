/// <summary>
/// A melee weapon's row of the item table.
/// </summary>
public class WeaponMeleeData : ItemData
{
	public int reqStar;
	public int atk;
	/// <summary>The push of a kick, how long its box acts, the wait before the next kick, and how long it
	/// keeps the gun from firing, in seconds.</summary>
	public float knockBack;
	public float hitTime;
	public float coolTime;
	public float rangeDelayTime;
}
