/// <summary>
/// One level of a weapon: its attack, and what the upgrade to the next level costs.
/// </summary>
public class WeaponLv
{
	public int itemID;
	public int lv;
	public int atk;
	public GameEnums paymentType;
	public SecurityInt upgradePrice = new SecurityInt();
}
