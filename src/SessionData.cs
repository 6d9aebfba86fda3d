/// <summary>
/// The cloud's session record: the session of the device that last wrote the cloud save.
/// </summary>
public class SessionData
{
	public string sessionID;
}
