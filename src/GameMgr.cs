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
	public ResultMgr resultMgr { get; private set; }
	public PrefabLoader prefabLoader { get; private set; }
	/// <summary>The stage being played and its hero, set by the stage scene.</summary>
	public StageMgr stageMgr { get; set; }
	public HeroPropertyCache heroPropertyCache { get; set; }
	/// <summary>How the stage now loading was started.</summary>
	public bool isRetry { get; private set; }
	public bool isAutoPlay { get; private set; }
	public CameraAction cameraMgr { get { return stageMgr.cameraMgr; } }
	public ParentMgr parentMgr { get { return stageMgr.parentMgr; } }
	public ReuseMgr reuseMgr { get { return stageMgr.reuseMgr; } }
	public NetMgr netMgr { get; private set; }
	public GameSigner gameSigner { get; private set; }
	public AchieveKeeper achieveKeeper { get; private set; }

	/// <summary>
	/// The data first, since the save's load reads it, then the save, written back at once so that a first
	/// start keeps its new user and session ids, then the light save, whose resolution is applied; then the
	/// managers under it, each readied once the save it reads is loaded.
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
		sgMgr.FromDictionary(sgMgr.LocalToDictionary());
		sgMgr.SaveToLocal();
		slMgr = new SaveLightMgr();
		slMgr.Init();
		Screen.SetResolution(slMgr.resolution.width, slMgr.resolution.height, true);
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
		resultMgr = AddManager<ResultMgr>();
		prefabLoader = new PrefabLoader();
	}

	/// <summary>
	/// Once everything is readied, the menu scene starts with the logo.
	/// </summary>
	IEnumerator Start()
	{
		SceneLoader.AsyncLoadScene(SceneLoader.Loader().SetSceneName("Scene_Ep3_Fix").SetSceneMode(SceneLoadMode.eSceneLogo).SetBGM("BGM_UI_1"));
		// By the next frame the ad manager has its units: the bottom banner is requested, hidden until shown.
		yield return null;
		adMgr.RequestBottomBanner();
	}

	/// <summary>
	/// Spends the stage's stamina (none while the unlimited-stamina item runs) and loads the stage scene;
	/// false when the stamina is short.
	/// </summary>
	public bool TryPlayStage(string sceneName, int stamina, bool thatIsRetry, bool thatIsAutoPlay)
	{
		bool hasInfinity;
		if (false == sgMgr.HasStamina(stamina, out hasInfinity))
		{
			return false;
		}
		if (false == hasInfinity && false == sgMgr.TryConsumeStamina(stamina, GHelper.GetUnixTimestampWithUtc()))
		{
			return false;
		}
		isRetry = thatIsRetry;
		isAutoPlay = thatIsAutoPlay;
		// A played stage counts towards the result's interstitial, which is loaded ahead once it is due.
		adMgr.TryIncreaseResultInterstitialCount();
		adMgr.TryRequestResultInterstitialAd();
		StageProperty stage = dataMgr.GetStagePropertyByID(sgMgr.currentStageID);
		SceneLoader.AsyncLoadScene(SceneLoader.Loader().SetSceneName(sceneName).SetSceneMode(SceneLoadMode.eScenePlay)
			.SetBGM(GHelper.TryStringFormat("BGM_Stage_{0}", (null == stage) ? 1 : stage.epID)));
		return true;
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

	public static IEnumerator LoadResourceAsync(string path, Action<GameObject> onLoaded)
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
