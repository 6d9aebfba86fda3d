/// <summary>
/// Use items (boosts) of the target kind.
/// </summary>
public class StageMissioneUse : StageMission
{
	public void OnWrite(GameEnums useType)
	{
		if (IsTarget(useType))
		{
			Count(1);
		}
	}
}
