/// <summary>
/// Kill zombies (of the target kind, or by the target damage owner or weapon kind).
/// </summary>
public class StageMissionKillZombie : StageMission
{
	public void OnWrite(GameEnums zombieType, GameEnums damageOwner1, GameEnums damageOwner2)
	{
		if (IsTarget(zombieType, damageOwner1, damageOwner2))
		{
			Count(1);
		}
	}
}
