/// <summary>
/// The gear boost: the hero takes rate less damage.
/// </summary>
public class BuffGear : Buff
{
	public float rate { get; private set; }

	public BuffGear(ItemLvGear itemLv) : base(HeroBuffTypes.eGear, false)
	{
		rate = itemLv.rate;
	}
}
