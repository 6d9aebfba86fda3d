/// <summary>
/// Stage missions from their rows.
/// </summary>
public static class StageMissionFactory
{
	/// <summary>
	/// The mission of the row's type, or null for an unknown id or type.
	/// </summary>
	public static StageMission CreateWithReady(int missionID)
	{
		MissionData missionData = Singleton<GameMgr>.Instance.dataMgr.GetMissionData(missionID);
		if (null == missionData)
		{
			return null;
		}

		StageMission mission = null;
		switch (missionData.missionType)
		{
		case GameEnums.eMissionKillZombie: mission = new StageMissionKillZombie(); break;
		case GameEnums.eMissionKickZombie: mission = new StageMissionKickZombie(); break;
		case GameEnums.eMissionControl: mission = new StageMissionControl(); break;
		case GameEnums.eMissionUse: mission = new StageMissionUse(); break;
		case GameEnums.eMissionClearTime: mission = new StageMissionClearTime(); break;
		case GameEnums.eMissionDamage: mission = new StageMissionDamage(); break;
		default: return null;
		}
		mission.Ready(missionData);
		return mission;
	}

	/// <summary>
	/// The mission's text: its row's language text with the target value in it.
	/// </summary>
	public static string CreateContent(int missionID)
	{
		MissionData missionData = Singleton<GameMgr>.Instance.dataMgr.GetMissionData(missionID);
		if (null == missionData)
		{
			return string.Empty;
		}
		return GHelper.TryStringFormat(Singleton<GameMgr>.Instance.dataMgr.GetLang(missionData.contentKey), missionData.targetValue);
	}
}
