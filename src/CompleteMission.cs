using System;

/// <summary>
/// A stage mission the player has completed.
/// </summary>
[Serializable]
public class CompleteMission
{
	public int missionID;
}
