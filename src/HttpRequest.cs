using System;
using UnityEngine;

/// <summary>
/// One request that an HttpClient sends: a form posted to a URL, and what runs when its answer comes
/// (OnComplete), when it fails (OnError), and after either (OnFinish).
/// </summary>
public class HttpRequest
{
	public string url { get; private set; }
	public WWWForm form { get; private set; }

	private Action<WWW, HttpRequest> _onComplete;
	private Action<WWW, HttpRequest> _onError;
	private Action<WWW, HttpRequest> _onFinish;

	public void PostForm(string thatUrl, WWWForm thatForm)
	{
		url = thatUrl;
		form = thatForm;
	}

	public void OnComplete(Action<WWW, HttpRequest> callback)
	{
		_onComplete += callback;
	}

	public void OnError(Action<WWW, HttpRequest> callback)
	{
		_onError += callback;
	}

	public void OnFinish(Action<WWW, HttpRequest> callback)
	{
		_onFinish += callback;
	}

	/// <summary>
	/// Called by the client once the answer, or the error, is in.
	/// </summary>
	public void Answer(WWW www)
	{
		Action<WWW, HttpRequest> result = string.IsNullOrEmpty(www.error) ? _onComplete : _onError;
		if (null != result)
		{
			result(www, this);
		}
		if (null != _onFinish)
		{
			_onFinish(www, this);
		}
	}
}
