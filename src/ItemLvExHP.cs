/// <summary>
/// A level of the extra-HP boost: the health added.
/// </summary>
public class ItemLvExHP : ItemLv
{
	public int health;
}
