using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's root, kept across scenes: it loads the data and the save, and holds the managers that every
/// screen reaches through it.
/// </summary>
public class GameMgr : Singleton<GameMgr>
{
	/// <summary>The game's sounds, each an AudioSource with its clip under this object.</summary>
	public SoundMgr soundMgr;
	/// <summary>The loading screen that SceneLoader shows.</summary>
	public UIBootCanvas bootCanvas;

	public DataMgr dataMgr { get; private set; }
	public SaveGameMgr sgMgr { get; private set; }
	public SaveLightMgr slMgr { get; private set; }
	public MissionMgr missionMgr { get; private set; }
	public PromotionMgr promotionMgr { get; private set; }
	public GaMgr gaMgr { get; private set; }
	public AdMgr adMgr { get; private set; }
	public NotificationMgr notiMgr { get; private set; }
	public RALROVOPluginMgr ralrovoPluginMgr { get; private set; }
	public Biller biller { get; private set; }
	public NetMgr netMgr { get; private set; }
	public GameSigner gameSigner { get; private set; }
	public AchieveKeeper achieveKeeper { get; private set; }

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
		soundMgr.Ready(sgMgr);

		missionMgr = AddManager<MissionMgr>();
		missionMgr.Ready();
		promotionMgr = AddManager<PromotionMgr>();
		promotionMgr.Ready();
		gaMgr = AddManager<GaMgr>();
		gaMgr.Ready();
		adMgr = AddManager<AdMgr>();
		notiMgr = AddManager<NotificationMgr>();
		notiMgr.Ready();
		ralrovoPluginMgr = AddManager<RALROVOPluginMgr>();
		netMgr = AddManager<NetMgr>();
		gameSigner = AddManager<GameSigner>();
		gameSigner.Ready();
		achieveKeeper = new AchieveKeeper();
		biller = new Biller();
		biller.Ready();
	}

	/// <summary>
	/// Once everything is readied, the menu scene starts with the logo.
	/// </summary>
	void Start()
	{
		SceneLoader.AsyncLoadScene(SceneLoader.Loader().SetSceneName("Scene_Ep3_Fix").SetSceneMode(SceneLoadMode.eSceneLogo).SetBGM("BGM_UI_1"));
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
