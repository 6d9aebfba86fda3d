/// <summary>
/// Get the rewards of today's other daily missions.
/// </summary>
public class DailyMissionComplete : DailyMission
{
	public void OnWrite(int missionID)
	{
		Count(1);
	}
}
