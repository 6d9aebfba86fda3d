using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's root, kept across scenes: it loads the data and the save, and holds the managers that every
/// screen reaches through it.
/// </summary>
public class GameMgr : Singleton<GameMgr>
{
	public DataMgr dataMgr { get; private set; }
	public SaveGameMgr sgMgr { get; private set; }
	public SaveLightMgr slMgr { get; private set; }
	public GaMgr gaMgr { get; private set; }
	public AdMgr adMgr { get; private set; }
	public NotificationMgr notiMgr { get; private set; }
	public RALROVOPluginMgr ralrovoPluginMgr { get; private set; }

	/// <summary>
	/// The data first, since the save's load reads it, then the save, written back at once so that a first
	/// start keeps its new user and session ids, then the light save; then the managers under it, each
	/// readied once the save it reads is loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		dataMgr = new DataMgr();
		dataMgr.Load();
		sgMgr = new SaveGameMgr();
		sgMgr.FromDictionary(sgMgr.LocaclToDictionary());
		sgMgr.SaveToLocal();
		slMgr = new SaveLightMgr();
		slMgr.Init();

		gaMgr = AddManager<GaMgr>();
		gaMgr.Ready();
		adMgr = AddManager<AdMgr>();
		notiMgr = AddManager<NotificationMgr>();
		notiMgr.Ready();
		ralrovoPluginMgr = AddManager<RALROVOPluginMgr>();
	}

	/// <summary>
	/// A manager on its own GameObject under this one, named after its class.
	/// </summary>
	private T AddManager<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.SetParent(transform);
		return go.AddComponent<T>();
	}

	public static void OnClickQuit()
	{
		Application.Quit();
	}

	public static void OpenRateIt()
	{
		Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
	}

	public static IEnumerator LoadResourceAync(string path, Action<GameObject> onLoaded)
	{
		yield return null;
		onLoaded(Resources.Load<GameObject>(path));
	}

	public void SleepTimeoutNeverSleep()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void SleepTimeoutSystemSetting()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
}
