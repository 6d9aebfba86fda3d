/// <summary>
/// Kill zombies today.
/// </summary>
public class DailyMissionKillZombie : DailyMission
{
	public void OnWrite(GameEnums zombieType)
	{
		Count(1);
	}
}
