/// <summary>
/// One hero level: the cumulative EXP that reaches it, and the hero's numbers at it.
/// </summary>
public class HeroLv
{
	public int lv;
	public long accExpReq;
	public int stamina;
	public int health;
	public int critical;
	public int meleeAtk;
	public float reloadRate;
	public int levelUpRewardBill;
}
