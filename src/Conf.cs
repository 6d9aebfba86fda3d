/// <summary>
/// The game's settings row (Xml/conf).
/// </summary>
public class Conf
{
	public int[] defaultStages;
	public int baseWeaponID;
	public int baseMeeleeWeaponID;
	public int baseThrowWeaponID;
	public int heroMaxLevel;
	/// <summary>Seconds for one stamina point to come back.</summary>
	public long staminaChargeTime;
	public int staminaExpandMax;
	/// <summary>Free stamina charges a day, and the seconds between two.</summary>
	public int staminaChargingTimeMax;
	public long staminaChargingTimePeriod;
	public int staminaRewardMax;
	public long staminaRewardPeriod;
	public int stageFailureTipCount;
	public int rateItFirstCount;
	public int rateItSecondCount;
	public int advertisingInitialStage;
	public float cmdBufferDuration;
	public float overkillPercent;
	public bool isDebugAtackBox;
}
