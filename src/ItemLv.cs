/// <summary>
/// One level of an ability-use item (eAbilUseItem*): the soft currency that the next level costs.
/// </summary>
public class ItemLv
{
	public GameEnums type;
	public int lv;
	public SecurityInt upgradePrice = new SecurityInt();
}
