/*
 * Keeps one HttpClient component per client ID, each on its own child GameObject under this
 * manager, created on demand and destroyed on release. Lookup, creation and release all go through
 * one ID-keyed dictionary. A ping-based connectivity check reports its result through a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetMgr : MonoBehaviour
{
    public const string httpClientName = "HttpClient";

    /// <summary>
    /// The address that the internet check pings; the host sets this machine's.
    /// </summary>
    public string pingAddress = "8.8.8.8";

    Dictionary<string, HttpClient> _httpClients = new Dictionary<string, HttpClient>();

    /// <summary>
    /// A repeated ID throws from Dictionary.Add after the GameObject is made; ResourceHttpClient
    /// avoids that by looking up first.
    /// </summary>
    public HttpClient NewHttpClient(string clientID)
    {
        GameObject clientObject = new GameObject();
        clientObject.name = clientID;
        clientObject.transform.SetParent(transform);

        HttpClient httpClient = clientObject.AddComponent<HttpClient>();
        httpClient.SetClientID(clientID);

        _httpClients.Add(clientID, httpClient);

        return httpClient;
    }

    public HttpClient FindHttpClient(string clientID)
    {
        HttpClient httpClient = null;
        _httpClients.TryGetValue(clientID, out httpClient);
        return httpClient;
    }

    public HttpClient ResourceHttpClient(string clientID)
    {
        HttpClient httpClient = FindHttpClient(clientID);
        if (null == httpClient)
        {
            httpClient = NewHttpClient(clientID);
        }

        return httpClient;
    }

    public void ReleaseHttpClient(string clientID)
    {
        HttpClient httpClient = FindHttpClient(clientID);
        if (null != httpClient)
        {
            _httpClients.Remove(clientID);
            // Deactivated first because Destroy only takes effect at the end of the frame.
            httpClient.gameObject.SetActive(false);
            Destroy(httpClient.gameObject);
        }
    }

    public void IsInternetConnection(System.Action<bool> callback)
    {
        StartCoroutine(CheckConnection(callback));
    }

    /// <summary>
    /// Polls every 0.2 s for up to 5 s of unscaled time, so a zero timeScale does not stall it; a
    /// ping unfinished by then, or with a negative time, reports false.
    /// </summary>
    IEnumerator CheckConnection(System.Action<bool> callback)
    {
        float beginTime = Time.unscaledTime;

        Ping ping = new Ping(pingAddress);
        while (false == ping.isDone && Time.unscaledTime - beginTime < 5f)
        {
            yield return new WaitForSeconds(0.2f);
        }

        bool success = false;
        if (ping.isDone && 0 <= ping.time)
        {
            success = true;
        }

        ping.DestroyPing();

        if (null != callback)
        {
            callback(success);
        }
    }
}
