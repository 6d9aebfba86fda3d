/// <summary>
/// Use a control (the target eControl*) a number of times.
/// </summary>
public class StageMissionControl : StageMission
{
	public void OnWrite(GameEnums controlType)
	{
		if (IsTarget(controlType))
		{
			Count(1);
		}
	}
}
