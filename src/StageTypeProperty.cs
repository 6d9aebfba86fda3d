/// <summary>
/// What a stage's clear type shows: its icon and its name's language key.
/// </summary>
public class StageTypeProperty
{
	public GameEnums clearType;
	public string iconName;
	public string typeName;
}
