using System.Collections.Generic;

/// <summary>
/// A stage mission: what it counts (targetType, e.g. a zombie kind or a control), the amount to reach, and
/// its rewards.
/// </summary>
public class MissionData
{
	public int missionID;
	public GameEnums missionType;
	public GameEnums recvType;
	public GameEnums targetType;
	public int targetValue;
	public string contentKey;
	public List<ItemIDQty> rewards = new List<ItemIDQty>();
}
