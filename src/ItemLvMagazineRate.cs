/// <summary>
/// A level of the magazine drop: the share of a magazine it loads.
/// </summary>
public class ItemLvMagazineRate : ItemLv
{
	public float magRate;
}
