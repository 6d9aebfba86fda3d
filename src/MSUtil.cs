/// <summary>
/// Mission status bits.
/// </summary>
public static class MSUtil
{
	/// <summary>
	/// True when status has any bit of flag.
	/// </summary>
	public static bool Has(this MissionStatus status, MissionStatus flag)
	{
		return 0 != (status & flag);
	}

	public static MissionStatus Inc(MissionStatus status, MissionStatus flag)
	{
		return status | flag;
	}
}
