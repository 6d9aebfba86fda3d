using System.Collections;
using UnityEngine;

/// <summary>
/// One HTTP client of NetMgr's pool, on its own GameObject, known by its ID: it sends a request and hands
/// the answer back to it.
/// </summary>
public class HttpClient : MonoBehaviour
{
	public string clientID { get; private set; }

	public void SetClientID(string thatClientID)
	{
		clientID = thatClientID;
	}

	public void Request(HttpRequest httpRequest)
	{
		StartCoroutine(Send(httpRequest));
	}

	private IEnumerator Send(HttpRequest httpRequest)
	{
		WWW www = new WWW(httpRequest.url, httpRequest.form);
		yield return www;
		httpRequest.Answer(www);
	}
}
