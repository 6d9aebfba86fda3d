/// <summary>
/// One achievement of the achievement table.
/// </summary>
public class AchieverItem
{
	public string achieverID;
	public GameEnums achieverType;
	public long targetValue;
}
