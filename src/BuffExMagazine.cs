/// <summary>
/// The extra-magazine boost: the guns' reserve grows by rate.
/// </summary>
public class BuffExMagazine : Buff
{
	public float rate { get; private set; }

	public BuffExMagazine(ItemLvExMagazine itemLv) : base(HeroBuffTypes.eExMagazine, false)
	{
		rate = itemLv.rate;
	}
}
