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
	public GameObject prefabPropItem;
	public PropEscapeArea escapeArea;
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
	public UIRevivePanel revivePanel;

	public StageProperty pty { get; private set; }
	public HeroPropertyCache hpc { get; private set; }
	public float playTime { get; private set; }
	public bool isEnded { get; private set; }
	private int _spawned;
	public List<ZombiePropertyCache> activeZombies = new List<ZombiePropertyCache>();
	public List<PropItem> activePropItems = new List<PropItem>();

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
		// The missions begin before the boosts are used, which they count; the boosts are on before Ready,
		// which reads the extra health into the hero's maximum.
		gameMgr.missionMgr.BeginStageMissions(pty.missionIDs);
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
		cameraRig.SetCameraFocusAndTransform(cameraFocus, cameraMgr.transform);

		hpc.health.onChanged += (health, amt) => { gameMgr.missionMgr.WriteAboutHeroDamage(health.healthAmt, health.maxHealthAmt); };
		escapeArea.gameObject.SetActive(false);

		gameMgr.resultMgr.BeginToCollectRecord(pty, gameMgr.sgMgr.CountCompletionMission(), gameMgr.missionMgr.IsAttendanceCompletion());
		// The reward buffs bought and still running add to the stage's reward.
		foreach (InvItem invItem in gameMgr.sgMgr.invs)
		{
			ItemData itemData = gameMgr.dataMgr.GetItemDataByID<ItemData>(invItem.id);
			if (itemData.HasPropertyByRange(GameEnums.eBuffRewardBegin, GameEnums.eBuffRewardEnd) && GHelper.GetUnixTimestampWithUtc() < invItem.euts)
			{
				gameMgr.resultMgr.AddBuffRewardItem(itemData);
			}
		}
		if (gameMgr.isAutoPlay)
		{
			hpc.autoPlay.StartAutoPlay();
		}
	}

	/// <summary>
	/// The stage's zombies come from the pool at their time; the stage ends as its clear type says: a
	/// break when the hero reaches the right wall, a survival when the hero reaches the exit that opens
	/// after its time, a defence when every zombie is dead.
	/// </summary>
	void Update()
	{
		if (null == hpc || isEnded)
		{
			return;
		}
		playTime += Time.deltaTime;
		for (; _spawned < pty.spawns.Count && pty.spawns[_spawned].delay <= playTime; ++_spawned)
		{
			Spawn(pty.spawns[_spawned]);
		}
		float heroX = hpc.transform.position.x;
		switch (pty.clearType)
		{
		case GameEnums.eClearSurvive:
			if (false == escapeArea.gameObject.activeSelf && pty.clearValue <= playTime)
			{
				escapeArea.gameObject.SetActive(true);
				OnOpenedEscapeArea(escapeArea);
			}
			if (escapeArea.gameObject.activeSelf && escapeArea.transform.position.x - 1f <= heroX)
			{
				Clear();
			}
			break;
		case GameEnums.eClearDefence:
			if (pty.spawns.Count <= _spawned && 0 >= activeZombies.Count)
			{
				Clear();
			}
			break;
		default:
			if (rightWall.position.x - 1f <= heroX)
			{
				Clear();
			}
			break;
		}
	}

	public ZombiePropertyCache Spawn(ZombieSpawn spawn)
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		string kind = spawn.zombieType.ToString().Substring("eZombie".Length);
		GameObject go = reuseMgr.Use(gameMgr.prefabLoader.GetPrefab("Zombies/" + kind), new Vector3(spawn.x, 0f, 0f), Quaternion.Euler(0f, -90f, 0f));
		go.transform.SetParent(parentMgr.zombieParent);
		go.GetComponent<ZombieBehaviour>().Ready(0, pty.stageID);
		ZombiePropertyCache zpc = go.GetComponent<ZombiePropertyCache>();
		activeZombies.Add(zpc);
		zpc.onDie -= OnZombieDie;
		zpc.onDie += OnZombieDie;
		return zpc;
	}

	/// <summary>
	/// A kill is counted in the record and the missions, and the zombie drops its money and, by chance,
	/// a drop item.
	/// </summary>
	private void OnZombieDie(ZombiePropertyCache zpc)
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		activeZombies.Remove(zpc);
		BeHitParams p = zpc.health.beHitParams;
		gameMgr.resultMgr.CountKilledZombie(zpc.pty.zombieType);
		gameMgr.missionMgr.WriteAboutKillZombie(zpc.pty.zombieType, p.dmgOwner1, p.dmgOwner2);
		Drop(zpc.transform.position, 1, zpc.pty.dropMoney);
		if (MT19937.Range(0f, 1f) < zpc.pty.dropItemRate)
		{
			List<int> dropItems = new List<int>();
			gameMgr.dataMgr.ForEachItemPack((item) => { if (item.HasPropertyByRange(GameEnums.eDropBegin, GameEnums.eDropEnd)) dropItems.Add(item.id); });
			Drop(zpc.transform.position, dropItems[MT19937.Range(0, dropItems.Count)], 1);
		}
	}

	private void Drop(Vector3 position, int itemID, int qty)
	{
		PropItem item = reuseMgr.Use(prefabPropItem, position + Vector3.up, Quaternion.identity).GetComponent<PropItem>();
		item.transform.SetParent(parentMgr.etcParent);
		item.Ready(itemID, qty);
		activePropItems.Add(item);
	}

	/// <summary>
	/// Money goes to the record; a drop item works on the hero at once.
	/// </summary>
	public void PickUp(PropItem item, HeroPropertyCache hero)
	{
		var gameMgr = Singleton<GameMgr>.Instance;
		activePropItems.Remove(item);
		reuseMgr.Disuse(item.gameObject);
		ItemData itemData = gameMgr.dataMgr.GetItemDataByID<ItemData>(item.itemID);
		GameEnums abilType = itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		ItemLv itemLv = gameMgr.dataMgr.GetItemLvData<ItemLv>(abilType, gameMgr.sgMgr.GetLvAtAbilUseItem(abilType));
		if (itemData.HasProperty(GameEnums.eSoftCurrency))
		{
			gameMgr.resultMgr.EarnSoftCurrency(item.qty);
		}
		else if (itemLv is ItemLvHealth)
		{
			hero.health.Heal(((ItemLvHealth)itemLv).samll);
		}
		else if (itemLv is ItemLvMagazineRate)
		{
			hero.holster.LoadByRate(((ItemLvMagazineRate)itemLv).magRate, false);
		}
		else
		{
			hero.heroBuff.ApplyBuff(BuffFactory.CreateByGameEnums(itemData.GetPropertyByRange(GameEnums.eDropBegin, GameEnums.eDropEnd)));
		}
	}

	private void Clear()
	{
		isEnded = true;
		hpc.autoPlay.StopAutoPlay();
		var gameMgr = Singleton<GameMgr>.Instance;
		gameMgr.missionMgr.WriteAboutStageClear(pty.stageID, playTime);
		gameMgr.resultMgr.GoToResult(true, true);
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
