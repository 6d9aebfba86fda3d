/// <summary>
/// A mission of the stage being played, counting toward its row's targetValue.
/// </summary>
public abstract class StageMission
{
	public MissionData missionData { get; private set; }
	public MissionStatus status { get; private set; }
	protected int count;

	public void Ready(MissionData thatMissionData)
	{
		missionData = thatMissionData;
	}

	public void IncludeStatus(MissionStatus thatStatus)
	{
		status = MSUtil.Inc(status, thatStatus);
	}

	/// <summary>
	/// True when the row counts this kind: its targetType is none or an "any" member of the kind's range,
	/// or one of the given kinds.
	/// </summary>
	protected bool IsTarget(params GameEnums[] kinds)
	{
		GameEnums target = missionData.targetType;
		if (GameEnums.eNone == target || GameEnums.eZombieAny == target || GameEnums.eBoostAny == target)
		{
			return true;
		}
		return System.Array.IndexOf(kinds, target) >= 0;
	}

	protected void Count(int amount)
	{
		count += amount;
		if (count >= missionData.targetValue)
		{
			IncludeStatus(MissionStatus.eComplete);
		}
	}
}
