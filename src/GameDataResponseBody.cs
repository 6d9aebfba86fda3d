/// <summary>
/// The answer of a cloud save call: its status and the bytes read, if any.
/// </summary>
public class GameDataResponseBody
{
	public GameDataResponseStatus status { get; private set; }
	public byte[] resData { get; private set; }

	public static GameDataResponseBody Body(GameDataResponseStatus status, byte[] data)
	{
		GameDataResponseBody body = new GameDataResponseBody();
		body.status = status;
		body.resData = data;
		return body;
	}

	/// <summary>
	/// No connection, or the saved game could not be opened.
	/// </summary>
	public static GameDataResponseBody ErrorTimeOut()
	{
		return Body(GameDataResponseStatus.TimeoutError, null);
	}

	/// <summary>
	/// Refused: another cloud call is still running.
	/// </summary>
	public static GameDataResponseBody ErrorSynchronizing()
	{
		return Body(GameDataResponseStatus.SynchronizingError, null);
	}

	/// <summary>
	/// The local save could not be made into its cloud form.
	/// </summary>
	public static GameDataResponseBody ErrorToJson()
	{
		return Body(GameDataResponseStatus.ToJsonError, null);
	}

	public void SetStatus(GameDataResponseStatus thatStatus)
	{
		status = thatStatus;
	}
}
