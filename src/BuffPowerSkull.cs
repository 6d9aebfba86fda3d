/// <summary>
/// The damage-up drop: the hero's hits do atkRate more for duration seconds; leftRate is the share of the
/// time left.
/// </summary>
public class BuffPowerSkull : Buff
{
	public float atkRate { get; private set; }
	public float leftRate { get { return (0f >= _duration) ? 0f : _left / _duration; } }

	private float _duration;
	private float _left;

	public BuffPowerSkull(ItemLvDamageUp itemLv) : base(HeroBuffTypes.ePowerSkull, true)
	{
		atkRate = itemLv.atkRate;
		_duration = itemLv.duration;
		_left = _duration;
	}

	public override bool Tick(float deltaTime)
	{
		_left -= deltaTime;
		OnChanged();
		return 0f < _left;
	}
}
