/// <summary>
/// A melee weapon's row of the item table.
/// </summary>
public class WeaponMeleeData : ItemData
{
	public int reqStar;
	public int atk;
}
