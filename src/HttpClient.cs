using UnityEngine;

/// <summary>
/// One HTTP client of NetMgr's pool, on its own GameObject, known by its ID. Its requests come with the
/// settings screen.
/// </summary>
public class HttpClient : MonoBehaviour
{
	private string _clientID;

	public void SetClientID(string thatClientID)
	{
		_clientID = thatClientID;
	}
}
