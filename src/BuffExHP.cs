/// <summary>
/// The extra-health boost: health added to the hero's maximum at the start of the stage.
/// </summary>
public class BuffExHP : Buff
{
	public int addedHealth { get; private set; }

	public BuffExHP(ItemLvExHP itemLv) : base(HeroBuffTypes.eExHP, false)
	{
		addedHealth = itemLv.health;
	}
}
