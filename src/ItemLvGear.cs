/// <summary>
/// A level of the gear boost: its rate.
/// </summary>
public class ItemLvGear : ItemLv
{
	public float rate;
}
