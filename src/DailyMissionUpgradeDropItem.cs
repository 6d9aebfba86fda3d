/// <summary>
/// Level up drop items today.
/// </summary>
public class DailyMissionUpgradeDropItem : DailyMission
{
	public void OnWrite(GameEnums upgradeType)
	{
		if (GameEnums.eDropBegin < upgradeType && upgradeType < GameEnums.eDropEnd)
		{
			Count(1);
		}
	}
}
