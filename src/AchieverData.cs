using System;

/// <summary>
/// The player's progress in one achievement; dataState holds bit 1 (complete) and bit 2 (done).
/// </summary>
[Serializable]
public class AchieverData
{
	public string achieverID;
	public long curValue;
	public int dataState;
}
