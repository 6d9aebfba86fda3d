using System;

/// <summary>
/// A daily mission of today: its row, its status, and its progress toward its target.
/// </summary>
[Serializable]
public class SavedDailyMission
{
	public int missionID;
	public MissionStatus status;
	public long currentValue;
	public long targetValue;
}
