/// <summary>
/// Level up boosts today.
/// </summary>
public class DailyMissionUpgradeBoost : DailyMission
{
	public void OnWrite(GameEnums upgradeType)
	{
		if (GameEnums.eBoostBegin < upgradeType && upgradeType < GameEnums.eBoostEnd)
		{
			Count(1);
		}
	}
}
