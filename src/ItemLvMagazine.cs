/// <summary>
/// The rounds a dropped magazine gives each gun kind.
/// </summary>
public class ItemLvMagazine : ItemLv
{
	public int smg;
	public int sg;
	public int ar;
	public int sr;
}
