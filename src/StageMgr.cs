using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage being played: its property, its walls and the hero's place, the zombies and items on it, its
/// managers and HUD. At its start it spawns and readies the hero, wires the HUD to it, and starts the
/// record and the stage's missions.
/// </summary>
public class StageMgr : MonoBehaviour
{
	public event Action<PropEscapeArea> onOpenedEscapeArea = (area) => { };

	public GameObject prefabHero;
	public Transform leftWall;
	public Transform rightWall;
	public Transform transformHero;
	public CameraAction cameraMgr;
	public CameraRig cameraRig;
	public CameraFocusPlayer cameraFocus;
	public ParentMgr parentMgr;
	public ReuseMgr reuseMgr;

	public UIEventTrigger btnLeft;
	public UIEventTrigger btnRight;
	public UIEventTrigger btnFire;
	public UIEventTrigger btnKick;
	public UIEventTrigger btnReload;
	public UIEventTrigger btnSwap;
	public UIBtnGrenade btnGrenade;
	public UIBoostScrollViewInPlay boostScrollView;
	public UIRevivePanel1 revivePanel;

	public StageProperty pty { get; private set; }
	public HeroPropertyCache hpc { get; private set; }
	public List<ZombiePropertyCache> activeZombies = new List<ZombiePropertyCache>();
	public List<PropItem> activePropItmes = new List<PropItem>();

	void Awake()
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		gameMgr.stageMgr = this;
		pty = gameMgr.dataMgr.GetStagePropertyByID(gameMgr.sgMgr.currentStageID);
		parentMgr.Ready();
	}

	IEnumerator Start()
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		hpc = Instantiate(prefabHero, transformHero.position, Quaternion.Euler(0f, 90f, 0f)).GetComponent<HeroPropertyCache>();
		gameMgr.heroPropertyCache = hpc;
		hpc.beh.SetPropertyWithLv(gameMgr.dataMgr.GetHeroByID(gameMgr.sgMgr.heroID), gameMgr.dataMgr.GetHeroLv(gameMgr.sgMgr.heroLv));
		// The boosts are on before Ready, which reads the extra health into the hero's maximum.
		hpc.beh.ConsumeBoostItem();
		yield return StartCoroutine(hpc.beh.Ready());

		Wire(btnLeft, hpc.beh.OnTouchDownLeft, hpc.beh.OnTouchUpLeft);
		Wire(btnRight, hpc.beh.OnTouchDownRight, hpc.beh.OnTouchUpRight);
		Wire(btnFire, hpc.beh.OnKeyDownShot, hpc.beh.OnKeyUpShot);
		Wire(btnKick, hpc.beh.OnKeyDownKick, hpc.beh.OnKeyUpKick);
		Wire(btnReload, hpc.beh.OnKeyDownReload, hpc.beh.OnKeyUpReload);
		Wire(btnSwap, hpc.beh.OnKeyDownSwap, hpc.beh.OnKeyUpSwap);
		btnGrenade.Ready(hpc);
		boostScrollView.Ready(hpc);
		revivePanel.Ready(hpc);
		hpc.onDie += (hero) => { revivePanel.gameObject.SetActive(true); };

		cameraFocus.followTarget = hpc.transform;
		cameraRig.SetCameraForcusAndTransform(cameraFocus, cameraMgr.transform);

		gameMgr.resultMgr.BeginToCollectRecord(pty, gameMgr.sgMgr.CountCompletionMission(), gameMgr.missionMgr.IsAttendanceCompletion());
		gameMgr.missionMgr.BeginStageMissions(pty.missionIDs);
	}

	private static void Wire(UIEventTrigger trigger, EventDelegate.Callback onPress, EventDelegate.Callback onRelease)
	{
		trigger.onPress.Add(new EventDelegate(onPress));
		trigger.onRelease.Add(new EventDelegate(onRelease));
	}

	public void OnOpenedEscapeArea(PropEscapeArea area)
	{
		onOpenedEscapeArea(area);
	}
}
