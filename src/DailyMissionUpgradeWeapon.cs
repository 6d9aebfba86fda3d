/// <summary>
/// Upgrade weapons (a gun, melee or throw kind) today.
/// </summary>
public class DailyMissionUpgradeWeapon : DailyMission
{
	public void OnWrite(GameEnums upgradeType)
	{
		if ((GameEnums.eGunBegin < upgradeType && upgradeType < GameEnums.eGunEnd) ||
			(GameEnums.eMeleeBegin < upgradeType && upgradeType < GameEnums.eMeleeEnd) ||
			(GameEnums.eThrowBegin < upgradeType && upgradeType < GameEnums.eThrowEnd))
		{
			Count(1);
		}
	}
}
