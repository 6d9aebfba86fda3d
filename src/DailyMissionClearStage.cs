/// <summary>
/// Clear stages today.
/// </summary>
public class DailyMissionClearStage : DailyMission
{
	public void OnWrite(int stageID, float clearTime)
	{
		Count(1);
	}
}
