/// <summary>
/// The hero's total hit: done once the hero has lost targetValue percent of the maximum health.
/// </summary>
public class StageMissionDamage : StageMission
{
	public void OnWrite(int curHealth, int maxHealth)
	{
		if (0 < maxHealth && (maxHealth - curHealth) * 100 >= missionData.targetValue * maxHealth)
		{
			IncludeStatus(MissionStatus.eComplete);
		}
	}
}
