/// <summary>
/// One day of the attendance week and its reward.
/// </summary>
public class DailyAttendance
{
	public int day;
	public int grade;
	public int rewardID;
	public int rewardQty;
}
