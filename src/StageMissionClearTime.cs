/// <summary>
/// Clear the stage within targetValue seconds.
/// </summary>
public class StageMissionClearTime : StageMission
{
	public void OnWrite(float clearTime)
	{
		if (clearTime <= missionData.targetValue)
		{
			IncludeStatus(MissionStatus.eComplete);
		}
	}
}
