/// <summary>
/// A level of the damage-up drop: the attack rate added and for how many seconds.
/// </summary>
public class ItemLvDamageUp : ItemLv
{
	public float atkRate;
	public float duration;
}
