using System;

/// <summary>
/// A stage the player may enter, with how often it was cleared and failed.
/// </summary>
[Serializable]
public class StageACL
{
	public int successCount;
	public int failureCount;
}
