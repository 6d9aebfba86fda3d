/// <summary>
/// A new day's saved row of a daily mission.
/// </summary>
public static class SavedDailyMissionFactory
{
	/// <summary>
	/// Nothing done yet; the target is the row's TARGET_VALUE, plus TARGET_VALUE_PER_LV for each hero
	/// level above the first.
	/// </summary>
	public static SavedDailyMission CreateWithReady(long userLv, MissionDailyData missionDailyData)
	{
		SavedDailyMission sdm = new SavedDailyMission();
		sdm.missionID = missionDailyData.missionID;
		foreach (MissionProperty property in missionDailyData.properties)
		{
			if ("TARGET_VALUE" == property.key)
			{
				sdm.targetValue += property.value;
			}
			else if ("TARGET_VALUE_PER_LV" == property.key)
			{
				sdm.targetValue += property.value * (userLv - 1);
			}
		}
		return sdm;
	}
}
