/// <summary>
/// Daily missions from their rows and saved rows.
/// </summary>
public static class DailyMissionFactory
{
	/// <summary>
	/// The mission of the row's type, or null for a missing row or an unknown type.
	/// </summary>
	public static DailyMission CreateWithReady(MissionDailyData missionDailyData, SavedDailyMission savedDailyMission)
	{
		if (null == missionDailyData || null == savedDailyMission)
		{
			return null;
		}

		DailyMission mission = null;
		switch (missionDailyData.missionType)
		{
		case GameEnums.eMissionDailyKillZombie: mission = new DailyMissionKillZombie(); break;
		case GameEnums.eMissionDailyClearStage: mission = new DailyMissionClearStage(); break;
		case GameEnums.eMissionDailyCollectSoftCurrency: mission = new DailyMissionCollectSoftCurrency(); break;
		case GameEnums.eMissionDailyUseBoost: mission = new DailyMissionUseBoost(); break;
		case GameEnums.eMissionDailyUpgradeWeapon: mission = new DailyMissionUpgradeWeapon(); break;
		case GameEnums.eMissionDailyUpgradeBoost: mission = new DailyMissionUpgradeBoost(); break;
		case GameEnums.eMissionDailyUpgradeDropItem: mission = new DailyMissionUpgradeDropItem(); break;
		case GameEnums.eMissionDailyComplete: mission = new DailyMissionComplete(); break;
		default: return null;
		}
		mission.Ready(missionDailyData, savedDailyMission);
		return mission;
	}
}
