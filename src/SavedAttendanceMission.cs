using System;

/// <summary>
/// The attendance week: the day reached, that day's status, and the local time section it was written in.
/// </summary>
[Serializable]
public class SavedAttendanceMission
{
	public int day;
	public MissionStatus status;
	public long timeSection;
}
