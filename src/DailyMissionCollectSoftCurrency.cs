/// <summary>
/// Earn soft currency today (spending does not count).
/// </summary>
public class DailyMissionCollectSoftCurrency : DailyMission
{
	public void OnWrite(long softCurrency, long changedValue)
	{
		Count(changedValue);
	}
}
