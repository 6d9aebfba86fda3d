/// <summary>
/// A level of the extra-magazine boost: the share of ammo added.
/// </summary>
public class ItemLvExMagazine : ItemLv
{
	public float rate;
}
