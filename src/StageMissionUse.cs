/// <summary>
/// Use items (boosts) of the target kind.
/// </summary>
public class StageMissionUse : StageMission
{
	public void OnWrite(GameEnums useType)
	{
		if (IsTarget(useType))
		{
			Count(1);
		}
	}
}
