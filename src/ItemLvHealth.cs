/// <summary>
/// A level of the health drop: the small heal, and the large heal's share of the maximum.
/// </summary>
public class ItemLvHealth : ItemLv
{
	public int samll;
	public float largeRate;
}
