/// <summary>
/// Use boosts today.
/// </summary>
public class DailyMissionUseBoost : DailyMission
{
	public void OnWrite(GameEnums useType)
	{
		if (GameEnums.eBoostBegin < useType && useType < GameEnums.eBoostEnd)
		{
			Count(1);
		}
	}
}
