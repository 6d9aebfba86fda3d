/// <summary>
/// One of today's daily missions, over its saved row.
/// </summary>
public abstract class DailyMission
{
	public SavedDailyMission cachedSDM { get; protected set; }
}
