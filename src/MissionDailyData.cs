using System.Collections.Generic;

/// <summary>
/// A daily mission's row: its grade, what it counts, and its named numbers (the reward, the target).
/// </summary>
public class MissionDailyData
{
	public int missionID;
	public GameEnums missionType;
	public GameEnums recvType;
	public int grade;
	public string contentKey;
	public List<MissionProperty> properties = new List<MissionProperty>();
}
