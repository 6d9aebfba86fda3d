/// <summary>
/// A mission message (Missions.cs).
/// </summary>
public interface IMsg
{
}
