/// <summary>
/// A named number of a daily mission's row (REWARD_ID, REWARD_QTY, TARGET_VALUE, ...).
/// </summary>
public class MissionProperty
{
	public string key;
	public int value;
}
