/// <summary>
/// A hero's row: movement, and what a revival costs.
/// </summary>
public class HeroProperty
{
	public int id;
	public int hp;
	public float velRun;
	public float jump1Height;
	public float jump2Height;
	public int revivalHardCurrency;
	public float revivalExpenseIncrease;
}
