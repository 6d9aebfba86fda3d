/// <summary>
/// Kick zombies (of the target kind).
/// </summary>
public class StageMissionKickZombie : StageMission
{
	public void OnWrite(GameEnums zombieType)
	{
		if (IsTarget(zombieType))
		{
			Count(1);
		}
	}
}
