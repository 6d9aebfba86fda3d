/*
 * Keeps the player's save state in memory and mirrors it into SecurityPlayerPrefs. The state
 * covers hero level and experience, stamina, both currencies, inventory, equipment, stage records,
 * missions, achievements, tutorials, ratings and bit flags. LocalToDictionary and LocalToJson
 * gather the stored values into one dictionary; FromJson and FromDictionary load such a dictionary
 * back into the fields, filling in defaults and sometimes writing to storage along the way. Most
 * mutators change one field, write that key at once and call Save, while SaveToLocal rewrites most
 * keys together. Many methods read tables and config through Singleton<GameMgr>.Instance.dataMgr,
 * so that manager must be ready before loading or mutating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Each collection below is serialized with JsonConvert under its own preferences key;
/// FromDictionary may replace a collection instance outright rather than refilling it, so never
/// cache a reference to one across a load.
/// </summary>
public class SaveGameMgr
{
	/// <summary>
	/// Last Time.realtimeSinceStartup value, whole seconds, seen by SavePlayedTime. It starts at 0,
	/// so the first call counts from app start.
	/// </summary>
	private long _cachedAppRunningTime;
	/// <summary>
	/// Bit mask read and changed by HasSavedStatus, IncSavedStatus and RemSavedStatus, stored under
	/// the SavedFlags key.
	/// </summary>
	private int _savedFlags;
	/// <summary>
	/// Used when no SavedFlags value exists, both when reading raw preferences and when loading a
	/// dictionary.
	/// </summary>
	private int defaultFlags = 7;
	/// <summary>
	/// Inventory entries in insertion order; several entries may share one id, so lookups by id
	/// return the first match.
	/// </summary>
	private List<InvItem> _invs = new List<InvItem>();
	/// <summary>
	/// Levels keyed by ability-use item type; a missing type is read as level 1 by
	/// GetLvAtAbilUseItem.
	/// </summary>
	private Dictionary<GameEnums, int> _passiveLvs = new Dictionary<GameEnums, int>();
	/// <summary>
	/// Per-stage success and failure counts; a stage counts as unlocked when it has an entry here.
	/// </summary>
	private Dictionary<int, StageACL> _stageACL = new Dictionary<int, StageACL>();
	/// <summary>
	/// Maps each slot to the sk value of the equipped inventory item.
	/// </summary>
	private Dictionary<GameEnums, string> _eqs = new Dictionary<GameEnums, string>();
	/// <summary>
	/// Completed missions keyed by missionID, so adding the same mission twice keeps the first
	/// record.
	/// </summary>
	private Dictionary<int, CompleteMission> _cms = new Dictionary<int, CompleteMission>();
	private List<SavedDailyMission> _sdmList = new List<SavedDailyMission>();
	private Dictionary<string, AchieverData> _achievers = new Dictionary<string, AchieverData>();
	/// <summary>
	/// Maps a tutorial id to how many times TryTutorial was called for it.
	/// </summary>
	private Dictionary<int, int> _clearTutorials = new Dictionary<int, int>();
	/// <summary>
	/// May be null until loaded or set; SaveToLocal then leaves the stored value untouched.
	/// </summary>
	private SavedAttendanceMission _savedAttendanceMission;
	private SavedPromotionData _savedPromotionData;

	/// <summary>
	/// Each event starts with an empty handler, so raising it works even with no subscriber.
	/// Stamina handlers receive the current stamina and the current cap.
	/// </summary>
	public event Action<long, long> onChangedStamina = delegate
	{
		// do nothing
	};

	public event Action<string> onExpirationItem = delegate
	{
		// Do Nothing
	};

	/// <summary>
	/// Currency handlers receive the new balance and the signed change, e.g. 100 going to 150
	/// raises (150, 50).
	/// </summary>
	public event Action<long, long> onChangedSoftCurrency = delegate
	{
		// do nothing
	};

	public event Action<long, long> onChangedHardCurrency = delegate
	{
		// do nothing
	};

	/// <summary>
	/// Written only by SetCloudOwnerID; FromDictionary does not assign it.
	/// </summary>
	public string cloudOwnerID { get; private set; }
	public string userID { get; private set; }
	public string sessionID { get; private set; }
	public long lastSyncTime { get; private set; }
	public int heroID { get; private set; }
	/// <summary>
	/// Level and experience sit in SecurityLong wrappers, changed through SetValue, and the public
	/// properties expose only getters, so all changes pass through this class.
	/// </summary>
	private SecurityLong _heroLv = new SecurityLong();

	public long heroLv
	{
		get { return _heroLv.GetValue(); }
	}

	private SecurityLong _heroEXP = new SecurityLong();

	public long heroEXP
	{
		get { return _heroEXP.GetValue(); }
	}

	/// <summary>
	/// The cap for this value is the hero level's table stamina plus staminaEx; ChargeStamina
	/// clamps to it.
	/// </summary>
	private SecurityInt _stamina = new SecurityInt();

	public int stamina
	{
		get { return _stamina.GetValue(); }
	}

	private SecurityInt _staminaEx = new SecurityInt();

	public int staminaEx
	{
		get { return _staminaEx.GetValue(); }
	}

	public int currentStageID { get; private set; }
	/// <summary>
	/// Highest stage id with an access record, recomputed on load and raised by AddStageACL; -1
	/// when there are none.
	/// </summary>
	public int cachedHighStageID { get; private set; }

	private SecurityLong _softCurrency = new SecurityLong();

	public long softCurrency
	{
		get { return _softCurrency.GetValue(); }
	}

	private SecurityLong _hardCurrency = new SecurityLong();

	public long hardCurrency
	{
		get { return _hardCurrency.GetValue(); }
	}

	public long playedTime { get; private set; }
	public int rateItDeniedCount { get; private set; }
	public long dailyMissionTimeSection { get; private set; }
	public long staminaUpdatedTime { get; private set; }

	/// <summary>
	/// Returns a read-only wrapper around the current list; after a load replaces the list, a
	/// wrapper taken earlier no longer shows the live inventory.
	/// </summary>
	public IList<InvItem> invs
	{
		get { return _invs.AsReadOnly(); }
	}

	/// <summary>
	/// Computes the cap as the table stamina for the current hero level plus the extension, then
	/// reports (current, cap), e.g. 7 of 10 plus 2 raises (7, 12).
	/// </summary>
	public void OnChangedStamina()
	{
		if (null != onChangedStamina)
		{
			var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
			HeroLv heroLv = dataMgr.GetHeroLv(this.heroLv);
			int stamina_Ext = heroLv.stamina + staminaEx;
			onChangedStamina(stamina, stamina_Ext);
		}
	}

	public void OnExpirationItem(string serialKey)
	{
		if (null != onExpirationItem)
		{
			onExpirationItem(serialKey);
		}
	}

	/// <summary>
	/// Reports the balance after the change together with the delta computed by SetSoftCurrency.
	/// </summary>
	public void OnChangedSoftCurrency(long changedValue)
	{
		if (null != onChangedSoftCurrency)
		{
			onChangedSoftCurrency(softCurrency, changedValue);
		}
	}

	public void OnChangedHardCurrency(long changedValue)
	{
		if (null != onChangedHardCurrency)
		{
			onChangedHardCurrency(hardCurrency, changedValue);
		}
	}

	/// <summary>
	/// Reads every persisted key with a fallback. UserID and SessionID fall back to a newly
	/// generated key, so with nothing stored each call yields different ids.
	/// </summary>
	public Dictionary<string, object> LocalToDictionary()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>
		{
			{"GameVer", SecurityPlayerPrefs.GetString("GameVer", string.Empty)},
			{"CloudOwnerID", SecurityPlayerPrefs.GetString("CloudOwnerID", string.Empty)},
			{"UserID", SecurityPlayerPrefs.GetString("UserID", GHelper.GetUniqueSerialKey())},
			{"SessionID", SecurityPlayerPrefs.GetString("SessionID", GHelper.GetUniqueSerialKey())},
			{"HeroID", SecurityPlayerPrefs.GetInt("HeroID", 1)},
			{"HeroLV", SecurityPlayerPrefs.GetLong("HeroLV", 1)},
			{"HeroEXP", SecurityPlayerPrefs.GetLong("HeroEXP", 0)},
			{"Stamina", SecurityPlayerPrefs.GetInt("Stamina", 0)},
			{"StaminaExtension", SecurityPlayerPrefs.GetInt("StaminaExtension", 0)},
			{"StaminaUpdatedTime", SecurityPlayerPrefs.GetLong("StaminaUpdatedTime", 0)},
			{"LastSyncTime", SecurityPlayerPrefs.GetLong("LastSyncTime", 0)},
			{"StaminaPromoRemainAmt", SecurityPlayerPrefs.GetInt("StaminaPromoRemainAmt", 0)},
			{"StaminaPromoUpdatedTime", SecurityPlayerPrefs.GetLong("StaminaPromoUpdatedTime", 0)},
			{"StaminaFreeChargingRemainAmt", SecurityPlayerPrefs.GetInt("StaminaFreeChargingRemainAmt", 0)},
			{"StaminaFreeChargingUpdatedTime", SecurityPlayerPrefs.GetLong("StaminaFreeChargingUpdatedTime", 0)},
			{"CurrentStageID", SecurityPlayerPrefs.GetInt("CurrentStageID", 0)},
			{"PassiveSkillLVs", SecurityPlayerPrefs.GetString("PassiveSkillLVs", string.Empty)},
			{"StageACL", SecurityPlayerPrefs.GetString("StageACL", string.Empty)},
			{"SoftCurrency", SecurityPlayerPrefs.GetLong("SoftCurrency", 0)},
			{"HardCurrency", SecurityPlayerPrefs.GetLong("HardCurrency", 0)},
			{"InvenItems", SecurityPlayerPrefs.GetString("InvenItems", string.Empty)},
			{"EquipmentSlot", SecurityPlayerPrefs.GetString("EquipmentSlot", string.Empty)},
			{"SavedFlags", SecurityPlayerPrefs.GetInt("SavedFlags", defaultFlags)},
			{"CompletionMissions", SecurityPlayerPrefs.GetString("CompletionMissions", string.Empty)},
			{"Achievement", SecurityPlayerPrefs.GetString("Achievement", string.Empty)},
			{"RateItDeniedCount", SecurityPlayerPrefs.GetInt("RateItDeniedCount", 0)},
			{"PlayedTime", SecurityPlayerPrefs.GetLong("PlayedTime", 0)},
			{"ClearTutorials", SecurityPlayerPrefs.GetString("ClearTutorials", string.Empty)},
			{"SavedDailyMissions", SecurityPlayerPrefs.GetString("SavedDailyMissions", string.Empty)},
			{"DailyMissionTimeSection", SecurityPlayerPrefs.GetLong("DailyMissionTimeSection", 0)},
			{"AttendanceMission", SecurityPlayerPrefs.GetString("AttendanceMission", string.Empty)},
			{"PromotionData", SecurityPlayerPrefs.GetString("PromotionData", string.Empty)}
		};
		return dic;
	}

	/// <summary>
	/// Serializes the dictionary from LocalToDictionary, giving the form FromJson accepts.
	/// </summary>
	public string LocalToJson()
	{
		Dictionary<string, object> dic = LocalToDictionary();
		return JsonConvert.SerializeObject(dic);
	}

	/// <summary>
	/// Writes the in-memory state back under the same keys LocalToDictionary reads. LastSyncTime,
	/// CloudOwnerID and GameVer are not written here; their own setters and FromDictionary write
	/// them.
	/// </summary>
	public void SaveToLocal()
	{
		SecurityPlayerPrefs.SetString("UserID", userID);
		SecurityPlayerPrefs.SetString("SessionID", sessionID);
		SecurityPlayerPrefs.SetInt("HeroID", heroID);
		SecurityPlayerPrefs.SetLong("HeroLV", heroLv);
		SecurityPlayerPrefs.SetLong("HeroEXP", heroEXP);
		SecurityPlayerPrefs.SetInt("Stamina", stamina);
		SecurityPlayerPrefs.SetInt("StaminaExtension", staminaEx);
		SecurityPlayerPrefs.SetLong("StaminaUpdatedTime", staminaUpdatedTime);
		SecurityPlayerPrefs.SetInt("CurrentStageID", currentStageID);
		// Collection fields are stored as JSON strings and skipped when serialization yields an
		// empty string.
		string passiveJson = JsonConvert.SerializeObject(_passiveLvs);
		if (false == string.IsNullOrEmpty(passiveJson))
		{
			SecurityPlayerPrefs.SetString("PassiveSkillLVs", passiveJson);
		}

		string stageACLJson = JsonConvert.SerializeObject(_stageACL);
		if (false == string.IsNullOrEmpty(stageACLJson))
		{
			SecurityPlayerPrefs.SetString("StageACL", stageACLJson);
		}

		SecurityPlayerPrefs.SetLong("SoftCurrency", softCurrency);
		SecurityPlayerPrefs.SetLong("HardCurrency", hardCurrency);
		string invenItemsJson = JsonConvert.SerializeObject(_invs);
		if (false == string.IsNullOrEmpty(invenItemsJson))
		{
			SecurityPlayerPrefs.SetString("InvenItems", invenItemsJson);
		}

		string eqJson = JsonConvert.SerializeObject(_eqs);
		if (false == string.IsNullOrEmpty(eqJson))
		{
			SecurityPlayerPrefs.SetString("EquipmentSlot", eqJson);
		}

		SecurityPlayerPrefs.SetInt("SavedFlags", _savedFlags);
		string compMissionJson = JsonConvert.SerializeObject(_cms);
		if (false == string.IsNullOrEmpty(compMissionJson))
		{
			SecurityPlayerPrefs.SetString("CompletionMissions", compMissionJson);
		}

		string savedDailyMissionJson = JsonConvert.SerializeObject(_sdmList);
		if (false == string.IsNullOrEmpty(savedDailyMissionJson))
		{
			SecurityPlayerPrefs.SetString("SavedDailyMissions", savedDailyMissionJson);
		}

		SecurityPlayerPrefs.SetLong("DailyMissionTimeSection", dailyMissionTimeSection);
		// A null attendance or promotion record writes nothing, so a value stored earlier
		// survives.
		if (null != _savedAttendanceMission)
		{
			string savedAttendanceMissionJson = JsonConvert.SerializeObject(_savedAttendanceMission);
			if (false == string.IsNullOrEmpty(savedAttendanceMissionJson))
			{
				SecurityPlayerPrefs.SetString("AttendanceMission", savedAttendanceMissionJson);
			}
		}

		if (null != _savedPromotionData)
		{
			string promotionDataJson = JsonConvert.SerializeObject(_savedPromotionData);
			if (false == string.IsNullOrEmpty(promotionDataJson))
			{
				SecurityPlayerPrefs.SetString("PromotionData", promotionDataJson);
			}
		}

		string achieverJson = JsonConvert.SerializeObject(_achievers);
		if (false == string.IsNullOrEmpty(achieverJson))
		{
			SecurityPlayerPrefs.SetString("Achievement", achieverJson);
		}

		string clearTutorialJson = JsonConvert.SerializeObject(_clearTutorials);
		if (false == string.IsNullOrEmpty(clearTutorialJson))
		{
			SecurityPlayerPrefs.SetString("ClearTutorials", clearTutorialJson);
		}

		SecurityPlayerPrefs.SetInt("RateItDeniedCount", rateItDeniedCount);
		SecurityPlayerPrefs.SetLong("PlayedTime", playedTime);
		// One Save at the end commits every Set call above together.
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// Replaces in-memory state from a dictionary in a fixed order: scalars, stage records,
	/// currencies, inventory, equipment, missions, achievements, tutorials, then the version check.
	/// Inventory must load before the base weapons are ensured and auto-equipped, because both look
	/// items up in _invs. Several steps also write to SecurityPlayerPrefs, so loading changes
	/// stored data as well.
	/// </summary>
	public void FromDictionary(Dictionary<string, object> dic)
	{
		userID = GHelper.DicToObject(dic, "UserID", string.Empty);
		// FromJson puts the device's own SessionID here before calling in.
		sessionID = GHelper.DicToObject(dic, "SessionID", GHelper.GetUniqueSerialKey());
		heroID = GHelper.DicToObject(dic, "HeroID", 1);
		_heroLv.SetValue(GHelper.DicToObject(dic, "HeroLV", 1L));
		_heroEXP.SetValue(GHelper.DicToObject(dic, "HeroEXP", 0L));
		_stamina.SetValue(GHelper.DicToObject(dic, "Stamina", 0));
		_staminaEx.SetValue(GHelper.DicToObject(dic, "StaminaExtension", 0));
		staminaUpdatedTime = GHelper.DicToObject(dic, "StaminaUpdatedTime", 0L);
		lastSyncTime = GHelper.DicToObject(dic, "LastSyncTime", 0L);
		currentStageID = GHelper.DicToObject(dic, "CurrentStageID", 0);
		// When no stage is stored, the loop takes only the first default stage and breaks; an
		// empty default list leaves the id at 0.
		if (0 == currentStageID)
		{
			// Set default StageID
			int[] defStages = Singleton<GameMgr>.Instance.dataMgr.conf.defaultStages;
			foreach (int stageID in defStages)
			{
				currentStageID = stageID;
				break;
			}
		}

		// PassiveSkillLVs JSON string TO Hashtable
		_passiveLvs.Clear();
		string passiveJson = string.Empty;
		if (GHelper.DicToObject(dic, "PassiveSkillLVs", string.Empty, out passiveJson) &&
		    false == string.IsNullOrEmpty(passiveJson))
		{
			_passiveLvs = JsonConvert.DeserializeObject<Dictionary<GameEnums, int>>(passiveJson);
		}

		// localSaveStageACL JSON String TO Hashtable
		_stageACL.Clear();
		string stageACLJson = string.Empty;
		if (GHelper.DicToObject(dic, "StageACL", string.Empty, out stageACLJson) &&
		    false == string.IsNullOrEmpty(stageACLJson))
		{
			_stageACL = JsonConvert.DeserializeObject<Dictionary<int, StageACL>>(stageACLJson);
		}

		// With no stored records, each default stage gets an empty record, so the player always
		// starts with those stages unlocked.
		if (0 >= _stageACL.Count)
		{
			// Added default StageACL
			int[] defStages = Singleton<GameMgr>.Instance.dataMgr.conf.defaultStages;
			for (int i = 0; i < defStages.Length; i++)
			{
				StageACL stageAcl = new StageACL();
				_stageACL.Add(defStages[i], stageAcl);
			}
		}

		// Scans all keys for the maximum; e.g. records for 1, 4 and 2 give 4.
		cachedHighStageID = -1;
		foreach (KeyValuePair<int, StageACL> acl in _stageACL)
		{
			if (cachedHighStageID < acl.Key)
			{
				cachedHighStageID = acl.Key;
			}
		}

		// The out form of DicToObject fills these locals, which then go into the secured wrappers.
		long localSoftCurrency = 0;
		GHelper.DicToObject(dic, "SoftCurrency", 0L, out localSoftCurrency);
		_softCurrency.SetValue(localSoftCurrency);
		long localHardCurrency = 0;
		GHelper.DicToObject(dic, "HardCurrency", 0L, out localHardCurrency);
		_hardCurrency.SetValue(localHardCurrency);
		// 투척 무기 아이템 추가
		int[] weaponArray = new int[]
		{
			Singleton<GameMgr>.Instance.dataMgr.conf.baseWeaponID,
			Singleton<GameMgr>.Instance.dataMgr.conf.baseMeeleeWeaponID,
			Singleton<GameMgr>.Instance.dataMgr.conf.baseThrowWeaponID
		};

		// invenItemsJson JSON String TO ListInvItem
		string invenItemsJson = string.Empty;
		_invs.Clear();
		if (GHelper.DicToObject(dic, "InvenItems", string.Empty, out invenItemsJson) &&
		    false == string.IsNullOrEmpty(invenItemsJson))
		{
			_invs = JsonConvert.DeserializeObject<List<InvItem>>(invenItemsJson);
		}

		// Each of the three base weapon ids from config is added when absent. AddItem saves the
		// inventory at once, so this load step also rewrites InvenItems in storage.
		for (int i = 0; i < weaponArray.Length; ++i)
		{
			if (FindInvItemByID(weaponArray[i]) == null)
			{
				AddItem(weaponArray[i], 1, 1, 0);
			}
		}

		// equipmentSlotJson JSON String TO hashtable
		_eqs.Clear();
		string eqJson = string.Empty;
		if (GHelper.DicToObject(dic, "EquipmentSlot", string.Empty, out eqJson) && false == string.IsNullOrEmpty(eqJson))
		{
			_eqs = JsonConvert.DeserializeObject<Dictionary<GameEnums, string>>(eqJson);
		}

		// Only when no slot is stored, each base weapon found in the inventory is equipped;
		// EquipToSlot picks the slot from item data and persists it.
		if (0 >= _eqs.Count)
		{
			// Auto Equip Items
			for (int i = 0; i < weaponArray.Length; ++i)
			{
				var item = FindInvItemByID(weaponArray[i]);
				if (null == item)
				{
					continue;
				}

				EquipToSlot(item.sk);
			}
		}

		// A missing SavedFlags value falls back to defaultFlags, the same default
		// LocalToDictionary uses.
		GHelper.DicToObject(dic, "SavedFlags", defaultFlags, out _savedFlags);
		// localCompletionMissions JSON String TO hashtable
		_cms.Clear();
		string cmsJson = string.Empty;
		if (GHelper.DicToObject(dic, "CompletionMissions", string.Empty, out cmsJson) &&
		    false == string.IsNullOrEmpty(cmsJson))
		{
			_cms = JsonConvert.DeserializeObject<Dictionary<int, CompleteMission>>(cmsJson);
		}

		// If the saved daily mission JSON cannot be parsed, the exception is swallowed after
		// Clear, so the list loads empty instead of aborting the rest of the load.
		try
		{
			// Saved DailyMission(202203)
			_sdmList.Clear();
			string sdmJson = string.Empty;
			if (GHelper.DicToObject(dic, "SavedDailyMissions", string.Empty, out sdmJson) &&
			    false == string.IsNullOrEmpty(sdmJson))
			{
				_sdmList = JsonConvert.DeserializeObject<List<SavedDailyMission>>(sdmJson);
			}
		}
		catch (Exception)
		{
			// do nothing
		}

		// A missing time section loads as 1, while LocalToDictionary defaults it to 0. Raw device
		// values and round-tripped JSON can therefore differ.
		dailyMissionTimeSection = GHelper.DicToObject(dic, "DailyMissionTimeSection", 1L);

		// AttendanceMission(202405)
		_savedAttendanceMission = null;
		// Both optional records are reset to null first, so a dictionary without them clears any
		// earlier value.
		string attendanceMissionJson = GHelper.DicToObject(dic, "AttendanceMission", string.Empty);
		if (false == string.IsNullOrEmpty(attendanceMissionJson))
		{
			_savedAttendanceMission = JsonConvert.DeserializeObject<SavedAttendanceMission>(attendanceMissionJson);
		}

		// PromotionData(202406)
		_savedPromotionData = null;
		string promotionDataJson = GHelper.DicToObject(dic, "PromotionData", string.Empty);
		if (false == string.IsNullOrEmpty(promotionDataJson))
		{
			_savedPromotionData = JsonConvert.DeserializeObject<SavedPromotionData>(promotionDataJson);
		}

		rateItDeniedCount = GHelper.DicToObject(dic, "RateItDeniedCount", 0);
		// Achievement JSON String TO AchieverData[]
		_achievers.Clear();
		string achieverJson = string.Empty;
		if (GHelper.DicToObject(dic, "Achievement", string.Empty, out achieverJson) && false == string.IsNullOrEmpty(achieverJson))
		{
			_achievers = JsonConvert.DeserializeObject<Dictionary<string, AchieverData>>(achieverJson);
		}

		// With no stored achievements, one entry per achievement table row is seeded with value 0
		// and state 0. Ids in the table must be unique, since Add throws on a repeat.
		if (0 >= _achievers.Count)
		{
			for (int i = 0; i < Singleton<GameMgr>.Instance.dataMgr.achievemTable.Count; ++i)
			{
				var achieverItem = Singleton<GameMgr>.Instance.dataMgr.achievemTable[i];
				AchieverData achieverData = new AchieverData();
				achieverData.achieverID = achieverItem.achieverID;
				achieverData.curValue = 0;
				achieverData.dataState = 0;
				_achievers.Add(achieverData.achieverID, achieverData);
			}
		}

		// TutorialID JSON String TO hashtable
		_clearTutorials.Clear();
		string tutorialJson = string.Empty;
		if (GHelper.DicToObject(dic, "ClearTutorials", string.Empty, out tutorialJson) &&
		    false == string.IsNullOrEmpty(tutorialJson))
		{
			// WARN : 배포된 상태에서 에러날수있음.
			try
			{
				// The stored form is first read as an id-to-count map.
				_clearTutorials = JsonConvert.DeserializeObject<Dictionary<int, int>>(tutorialJson);
			}
			catch (Exception)
			{
				// If that fails, the string is read as a plain list of ids and each gets count 1,
				// e.g. [3,5] becomes {3:1, 5:1}. A repeated id in that list would make Add throw.
				List<int> clearTutorials = JsonConvert.DeserializeObject<List<int>>(tutorialJson);
				for (int i = 0; i < clearTutorials.Count; i++)
				{
					_clearTutorials.Add(clearTutorials[i], 1);
				}
			}
		}

		playedTime = GHelper.DicToObject(dic, "PlayedTime", 0L);

		// The version comes from the loaded dictionary and is compared with the running build;
		// either way storage is brought up to the current version.
		string gameVersion = GHelper.DicToObject(dic, "GameVer", string.Empty);
		if (string.IsNullOrEmpty(gameVersion))
		{
			SecurityPlayerPrefs.SetString("GameVer", Application.version);
		}
		else if (Application.version != gameVersion)
		{
			// After a version change, a player who has declined rating twice or more gets the
			// rate-it flag; int.MinValue marks a player who already rated and is never flagged.
			SecurityPlayerPrefs.SetString("GameVer", Application.version);

			// Rate It! please!
			if (int.MinValue != rateItDeniedCount)
			{
				if (2 <= rateItDeniedCount)
				{
					IncSavedStatus(SavedFlags.eSavedFlagHaveToRateIt);
				}
			}
		}
	}

	/// <summary>
	/// An empty string leaves all state as it was.
	/// </summary>
	public void FromJson(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return;
		}

		Dictionary<string, object> dic = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
		// The incoming SessionID is overwritten with the one stored on this device, or a new key
		// if none is stored, so loading another save keeps the local session.
		string localSessionID = SecurityPlayerPrefs.GetString("SessionID", GHelper.GetUniqueSerialKey());
		if (dic.ContainsKey("SessionID"))
		{
			dic["SessionID"] = localSessionID;
		}
		else
		{
			dic.Add("SessionID", localSessionID);
		}

		FromDictionary(dic);
	}

	/******************************************************************************/
	/*                                Saved Flags                                 */
	/******************************************************************************/
	public bool HasSavedStatus(SavedFlags thatStatus)
	{
		// True when any bit of the given flag is set in the mask.
		return 0 != (_savedFlags & (int) thatStatus);
	}

	public void IncSavedStatus(SavedFlags thatStatus)
	{
		// ORs the bits in and persists at once; setting a bit already set changes nothing but
		// still writes.
		_savedFlags = _savedFlags | (int) thatStatus;
		SecurityPlayerPrefs.SetInt("SavedFlags", _savedFlags);
		SecurityPlayerPrefs.Save();
	}

	public void RemSavedStatus(SavedFlags thatStatus)
	{
		// Clears only the given bits, e.g. a mask of 7 with flag 2 becomes 5.
		_savedFlags = _savedFlags & ~((int) thatStatus);
		SecurityPlayerPrefs.SetInt("SavedFlags", _savedFlags);
		SecurityPlayerPrefs.Save();
	}

	public void SetSoftCurrency(long currency)
	{
		// The delta is taken before the value changes, so listeners see the signed difference,
		// then the new balance is stored.
		long changedValue = currency - this.softCurrency;
		_softCurrency.SetValue(currency);
		OnChangedSoftCurrency(changedValue);
		SecurityPlayerPrefs.SetLong("SoftCurrency", this.softCurrency);
		SecurityPlayerPrefs.Save();
	}

	public void SetHardCurrency(long currency)
	{
		long changedValue = currency - this.hardCurrency;
		_hardCurrency.SetValue(currency);
		OnChangedHardCurrency(changedValue);
		SecurityPlayerPrefs.SetLong("HardCurrency", this.hardCurrency);
		SecurityPlayerPrefs.Save();
	}


	/******************************************************************************/
	/*                                  Misson                                    */
	/******************************************************************************/
	public void ClearMissions()
	{
		_cms.Clear();
		SecurityPlayerPrefs.SetString("CompletionMissions", JsonConvert.SerializeObject(_cms));
		SecurityPlayerPrefs.Save();
	}

	public int CountCompletionMission()
	{
		return _cms.Count;
	}

	public bool IsCompletionMission(int missionID)
	{
		return _cms.ContainsKey(missionID);
	}

	/// <summary>
	/// Missions whose missionID is already recorded are skipped, and storage is written only when
	/// at least one new mission was added.
	/// </summary>
	public void AddCompletionMissions(List<CompleteMission> completionMissions)
	{
		bool changed = false;
		foreach (var compMission in completionMissions)
		{
			if (_cms.ContainsKey(compMission.missionID))
			{
				continue;
			}

			_cms.Add(compMission.missionID, compMission);
			changed = true;
		}

		if (changed)
		{
			SecurityPlayerPrefs.SetString("CompletionMissions", JsonConvert.SerializeObject(_cms));
			SecurityPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Ids that are not present are ignored; the map is written back even if nothing was removed.
	/// </summary>
	public void RemoveCompletionMissions(List<CompleteMission> completionMissions)
	{
		foreach (var compMission in completionMissions)
		{
			_cms.Remove(compMission.missionID);
		}

		SecurityPlayerPrefs.SetString("CompletionMissions", JsonConvert.SerializeObject(_cms));
		SecurityPlayerPrefs.Save();
	}


	/******************************************************************************/
	/*                                    Inventory                               */
	/******************************************************************************/
	private InvItem FindItemByID(int itemID)
	{
		// Returns the first entry with this id, or null.
		for (int i = 0; i < _invs.Count; ++i)
		{
			InvItem item = _invs[i];
			if (item.id == itemID)
			{
				return item;
			}
		}

		return null;
	}

	public InvItem FindInvItemByID(int itemID)
	{
		return FindItemByID(itemID);
	}

	/// <summary>
	/// Null or empty keys return null without scanning.
	/// </summary>
	private InvItem FindItemBySK(string sk)
	{
		if (string.IsNullOrEmpty(sk))
		{
			return null;
		}

		foreach (InvItem item in _invs)
		{
			if (item.sk == sk)
			{
				return item;
			}
		}

		return null;
	}

	public InvItem FindInvItemBySK(string sk)
	{
		return FindItemBySK(sk);
	}

	/// <summary>
	/// Every call appends a new entry with a freshly generated sk, even if an item with the same id
	/// exists, and persists the whole inventory.
	/// </summary>
	public InvItem NewInvItem(int id, int lv, int num, long expiration)
	{
		InvItem item = new InvItem();
		item.id = id;
		item.sk = GHelper.GetUniqueSerialKey();
		item.num = num;
		item.lv = lv;
		item.euts = expiration;
		_invs.Add(item);
		SaveInvItems();
		return item;
	}

	/// <summary>
	/// Expects an existing sk; callers look the item up before calling.
	/// </summary>
	private void AddInvItem(string sk, int num)
	{
		InvItem item = FindItemBySK(sk);
		item.num += num;
		SaveInvItems();
	}

	/// <summary>
	/// Expects an existing sk. When the count reaches zero or below, the entry is removed from the
	/// inventory.
	/// </summary>
	public void SubInvItem(string sk, int num)
	{
		InvItem item = FindItemBySK(sk);
		item.num -= num;
		if (0 >= item.num)
		{
			_invs.Remove(item);
		}

		SaveInvItems();
	}

	public void SetInvItemLv(string sk, int lv)
	{
		InvItem item = FindItemBySK(sk);
		item.lv = lv;
		SaveInvItems();
	}

	/// <summary>
	/// Rewrites the whole inventory JSON after every single-item change.
	/// </summary>
	private void SaveInvItems()
	{
		string invenItemsJson = JsonConvert.SerializeObject(_invs);
		if (false == string.IsNullOrEmpty(invenItemsJson))
		{
			SecurityPlayerPrefs.SetString("InvenItems", invenItemsJson);
			SecurityPlayerPrefs.Save();
		}
	}

	/******************************************************************************/
	/*                                     Equipment                              */
	/******************************************************************************/
	public string GetEquipmentSlot(GameEnums eInvSlot)
	{
		// A slot with nothing in it yields null, since TryGetValue overwrites the out value.
		string equipSlotKey = string.Empty;
		_eqs.TryGetValue(eInvSlot, out equipSlotKey);
		return equipSlotKey;
	}

	/// <summary>
	/// Linear scan over slots; true if any slot holds this sk.
	/// </summary>
	public bool IsEquipped(string sk)
	{
		foreach (KeyValuePair<GameEnums, string> kv in _eqs)
		{
			if (kv.Value == sk)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The target slot comes from the item's table data, not from the caller. The st value must lie
	/// strictly between eInvSlotBegin and eInvSlotEnd, and whatever was in that slot is replaced.
	/// </summary>
	public bool EquipToSlot(string sk)
	{
		if (string.IsNullOrEmpty(sk))
		{
			return false;
		}

		InvItem invItem = FindInvItemBySK(sk);
		if (invItem == null)
		{
			return false;
		}

		ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(invItem.id);
		if (null == itemData)
		{
			return false;
		}

		// 장착 가능슬롯 확인
		if (GameEnums.eInvSlotBegin >= itemData.st || itemData.st >= GameEnums.eInvSlotEnd)
		{
			return false;
		}

		_eqs[itemData.st] = invItem.sk;
		SecurityPlayerPrefs.SetString("EquipmentSlot", JsonConvert.SerializeObject(_eqs));
		SecurityPlayerPrefs.Save();
		return true;
	}

	/******************************************************************************/
	/*                                     Character                              */
	/******************************************************************************/

	public void SetUserID(string myUserID)
	{
		userID = myUserID;
		SecurityPlayerPrefs.SetString("UserID", myUserID);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// Accepts levels 1 through heroMaxLevel. Level and experience are reset to 1 and 0, then the
	/// accumulated experience requirement for level lv-1 is granted through SaveExp, which levels
	/// up step by step. For lv 3 the experience is GetHeroLv(2).accExpReq; if requirements rise
	/// with level, the loop stops at level 3.
	/// </summary>
	public void SetCharacterLevel(int lv)
	{
		int lvIndex = lv - 1;
		if (0 > lvIndex)
		{
			return;
		}

		if (Singleton<GameMgr>.Instance.dataMgr.conf.heroMaxLevel <= lvIndex)
		{
			return;
		}

		_heroLv.SetValue(1);
		_heroEXP.SetValue(0);
		// For lv 1 no experience is granted, so only the in-memory reset to level 1 happens.
		if (0 < lvIndex)
		{
			HeroLv heroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(lvIndex);
			if (null != heroLv)
			{
				SaveExp(heroLv.accExpReq);
			}
		}
	}

	/// <summary>
	/// A positive increase refills stamina: ChargeStamina adds the full cap and then clamps to it,
	/// and the timestamp is set to now.
	/// </summary>
	public void IncreaseCharacterLevel(int incAmt)
	{
		_heroLv.SetValue(heroLv + incAmt);
		if (0 < incAmt)
		{
			var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
			HeroLv curHeroLv = dataMgr.GetHeroLv(heroLv);
			int stamina_Ext = curHeroLv.stamina + staminaEx;
			ChargeStamina(stamina_Ext, GHelper.GetUnixTimestampWithUtc());
		}

		SecurityPlayerPrefs.SetLong("HeroLV", heroLv);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// Adds experience and then levels up while the current level's accumulated requirement is met
	/// and the level is below heroMaxLevel. Returns how many levels were gained; each level-up also
	/// refills stamina.
	/// </summary>
	public int SaveExp(long expAmt)
	{
		_heroEXP.SetValue(heroEXP + expAmt);
		int levelUpCount = 0;
		while (heroLv < Singleton<GameMgr>.Instance.dataMgr.conf.heroMaxLevel)
		{
			HeroLv curHeroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(heroLv);
			// accExpReq is compared against total experience, not experience within the level.
			if (curHeroLv.accExpReq > heroEXP)
			{
				break;
			}

			IncreaseCharacterLevel(1);
			levelUpCount++;
		}

		SecurityPlayerPrefs.SetLong("HeroEXP", heroEXP);
		SecurityPlayerPrefs.Save();
		return levelUpCount;
	}

	/******************************************************************************/
	/*                                      Stamina                               */
	/******************************************************************************/
	public bool TryConsumeStamina(int staminaAmt, long consumedTime)
	{
		// Fails for zero, negative or more than available stamina.
		if (0 < staminaAmt && staminaAmt <= stamina)
		{
			var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
			HeroLv heroLv = dataMgr.GetHeroLv(this.heroLv);
			// The timestamp moves only when stamina was at or above the cap before this use, so it
			// marks when stamina leaves the full state; while already below the cap, the earlier
			// time is kept.
			if (heroLv.stamina + staminaEx <= stamina)
			{
				staminaUpdatedTime = consumedTime;
				SecurityPlayerPrefs.SetLong("StaminaUpdatedTime", staminaUpdatedTime);
			}

			_stamina.SetValue(stamina - staminaAmt);
			SecurityPlayerPrefs.SetInt("Stamina", stamina);
			SecurityPlayerPrefs.Save();

			// Update Stamina
			OnChangedStamina();
			return true;
		}

		return false;
	}

	public bool HasStamina(int staminaAmt, out bool hasInfinity)
	{
		// An unexpired item with cachedStaminaULItemID makes any amount affordable and sets
		// hasInfinity; otherwise the amount is compared with current stamina.
		var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
		InvItem staminaUL = FindInvItemByID(dataMgr.cachedStaminaULItemID);
		if (null != staminaUL)
		{
			if (GHelper.GetUnixTimestampWithUtc() < staminaUL.euts)
			{
				hasInfinity = true;
				return true;
			}
		}

		hasInfinity = false;
		if (staminaAmt <= stamina)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the extension but clamps it to staminaExpandMax, e.g. 8 + 5 with a max of 10 stores
	/// 10. Returns true for any positive amount, even if already at the max.
	/// </summary>
	public bool ExpandStamina(int amt)
	{
		if (0 < amt)
		{
			int value = staminaEx + amt;
			if (Singleton<GameMgr>.Instance.dataMgr.conf.staminaExpandMax < value)
			{
				value = Singleton<GameMgr>.Instance.dataMgr.conf.staminaExpandMax;
			}

			_staminaEx.SetValue(value);
			SecurityPlayerPrefs.SetInt("StaminaExtension", staminaEx);
			SecurityPlayerPrefs.Save();
			return true;
		}

		return false;
	}

	// Stamina Reward
	public bool ChargeStamina(int amt, long updatedTime)
	{
		// Non-positive amounts are refused without touching stamina or the timestamp.
		if (0 >= amt)
		{
			return false;
		}

		_stamina.SetValue(stamina + amt);
		var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
		HeroLv heroLv = dataMgr.GetHeroLv(this.heroLv);
		int stamina_Ext = heroLv.stamina + staminaEx;
		// Clamps to the cap, e.g. 8 + 5 with a cap of 10 stores 10.
		if (stamina_Ext < stamina)
		{
			_stamina.SetValue(stamina_Ext);
		}

		SecurityPlayerPrefs.SetInt("Stamina", stamina);

		// Update Stamina
		OnChangedStamina();

		// Passing 0 or less keeps the previous timestamp; the stamina event is raised before the
		// new time is set.
		if (0 < updatedTime)
		{
			staminaUpdatedTime = updatedTime;
			SecurityPlayerPrefs.SetLong("StaminaUpdatedTime", staminaUpdatedTime);
		}

		SecurityPlayerPrefs.Save();
		return true;
	}

	/******************************************************************************/
	/*                                      Abil Use Item                         */
	/******************************************************************************/
	public int GetLvAtAbilUseItem(GameEnums eAbilUseItemType)
	{
		// Types outside the ability-use range return -1. A type in range with no stored level is
		// recorded as 1 in memory only, not in storage.
		if (GameEnums.eAbilUseItemBegin >= eAbilUseItemType || eAbilUseItemType >= GameEnums.eAbilUseItemEnd)
		{
			return -1;
		}

		int lv = 1;
		if (_passiveLvs.TryGetValue(eAbilUseItemType, out lv))
		{
			return lv;
		}

		_passiveLvs.Add(eAbilUseItemType, 1);
		return _passiveLvs[eAbilUseItemType];
	}

	/// <summary>
	/// Resolves the item's ability type and price, pays through the shared GameMgr save manager,
	/// then raises the level by one. cause is eSoftCurrency only when payment fails; other failures
	/// leave eUnkown.
	/// </summary>
	public bool LevelUpAtAbilUseItem(int itemID, out GameEnums cause)
	{
		cause = GameEnums.eUnkown;
		ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(itemID);
		if (null == itemData)
		{
			return false;
		}

		GameEnums eAbilUseItemType = itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		int paymentAmt = GHelper.GetLvUpPriceByAbilUseItem(itemData.id);
		if (0 >= paymentAmt)
		{
			return false;
		}

		if (false == Singleton<GameMgr>.Instance.sgMgr.SubSoftCurrency(paymentAmt))
		{
			cause = GameEnums.eSoftCurrency;
			return false;
		}

		// Level up
		var curLv = GetLvAtAbilUseItem(eAbilUseItemType);
		// The level changes only after payment succeeded.
		SetLvAtAbilUseItem(eAbilUseItemType, curLv + 1);
		return true;
	}

	/// <summary>
	/// Overwrites or adds the level and persists the whole map.
	/// </summary>
	public void SetLvAtAbilUseItem(GameEnums eAbilUseItemType, int lv)
	{
		_passiveLvs[eAbilUseItemType] = lv;
		string json = JsonConvert.SerializeObject(_passiveLvs);
		if (false == string.IsNullOrEmpty(json))
		{
			SecurityPlayerPrefs.SetString("PassiveSkillLVs", json);
			SecurityPlayerPrefs.Save();
		}
	}

	/******************************************************************************/
	/*                                         StageACL                           */
	/******************************************************************************/
	public StageACL GetStageACL(int stageID)
	{
		// Returns null for stages without a record.
		StageACL stageAcl = null;
		_stageACL.TryGetValue(stageID, out stageAcl);
		return stageAcl;
	}

	public bool HasStageACL(int stageID)
	{
		return null != GetStageACL(stageID);
	}

	/// <summary>
	/// Sums successCount over all stages, counting repeated clears of one stage.
	/// </summary>
	public int CountStageClear()
	{
		int count = 0;
		foreach (KeyValuePair<int, StageACL> it in _stageACL)
		{
			count += it.Value.successCount;
		}

		return count;
	}

	/// <summary>
	/// Adds the given counts to an existing record; unknown stages are ignored and nothing is
	/// written.
	/// </summary>
	public void UpdateStageACL(int stageID, int successCount, int failureCount)
	{
		StageACL stageAcl = GetStageACL(stageID);
		if (null == stageAcl)
		{
			return;
		}

		stageAcl.successCount += successCount;
		stageAcl.failureCount += failureCount;

		string stageACLJson = JsonConvert.SerializeObject(_stageACL);
		if (false == string.IsNullOrEmpty(stageACLJson))
		{
			SecurityPlayerPrefs.SetString("StageACL", stageACLJson);
			SecurityPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Requires stage data for the id. A new zeroed record is added and persisted only if none
	/// existed, but the cached highest stage id is raised either way.
	/// </summary>
	public void AddStageACL(int thatStageID)
	{
		if (null == Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(thatStageID))
		{
			return;
		}

		bool changed = false;
		StageACL stageAcl = null;
		if (false == _stageACL.TryGetValue(thatStageID, out stageAcl))
		{
			stageAcl = new StageACL();
			stageAcl.successCount = 0;
			stageAcl.failureCount = 0;
			_stageACL.Add(thatStageID, stageAcl);
			changed = true;
		}

		if (cachedHighStageID < thatStageID)
		{
			cachedHighStageID = thatStageID;
		}

		if (changed)
		{
			string stageACLJson = JsonConvert.SerializeObject(_stageACL);
			if (false == string.IsNullOrEmpty(stageACLJson))
			{
				SecurityPlayerPrefs.SetString("StageACL", stageACLJson);
				SecurityPlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// Stored as given, without checking that the stage exists or is unlocked.
	/// </summary>
	public void SetCurrentStageID(int thatStageID)
	{
		currentStageID = thatStageID;
		SecurityPlayerPrefs.SetInt("CurrentStageID", currentStageID);
		SecurityPlayerPrefs.Save();
	}

	/******************************************************************************/
	/*                                        Item Action                         */
	/******************************************************************************/
	public bool ConsumeItem(InvItem invItem, Func<InvItem, bool> toConsume)
	{
		// Refuses null or empty stacks before the callback runs.
		if (invItem == null || 0 >= invItem.num)
		{
			return false;
		}

		// The callback decides whether the use counts; exactly one unit is removed only when it
		// returns true.
		bool isConsumed = toConsume.Invoke(invItem);
		if (false == isConsumed)
		{
			return false;
		}
		
		SubItem(invItem.sk, 1);
		return true;
	}

	/// <summary>
	/// Returns false when the sk is unknown or a positive count exceeds the stack.
	/// </summary>
	public bool SubItem(string sk, int num)
	{
		InvItem item = FindInvItemBySK(sk);
		if (item == null)
		{
			return false;
		}

		if (0 < num && num > item.num)
		{
			return false;
		}

		SubInvItem(sk, num);
		return true;
	}

	/// <summary>
	/// Extends the item's euts by the given amount and saves the inventory; false if the sk is
	/// unknown.
	/// </summary>
	public bool AddExpirationTime(string sk, long addExpiration)
	{
		InvItem item = FindItemBySK(sk);
		if (item == null)
		{
			return false;
		}

		item.euts += addExpiration;
		SaveInvItems();
		return true;
	}

	/// <summary>
	/// An expired existing item loses one unit and a new entry is created that expires expiration
	/// seconds from now, with level 0 and count 1 whatever lv and num were passed. An unexpired
	/// item is extended instead, e.g. euts at now+100 plus 3600 becomes now+3700.
	/// </summary>
	private InvItem AddItemExpiration(InvItem invItem, int id, int lv, int num, long expiration)
	{
		if (invItem != null)
		{
			long toCompareUtsTime = GHelper.GetUnixTimestampWithUtc();
			if (invItem.euts <= toCompareUtsTime)
			{
				SubItem(invItem.sk, 1);
				invItem = null;
			}
		}

		if (invItem == null)
		{
			DateTime dt = DateTime.UtcNow.AddSeconds(expiration);
			invItem = NewInvItem(id, 0, 1, GHelper.ToUnixTimeByDateTimeUtc(dt));
		}
		else
		{
			AddExpirationTime(invItem.sk, expiration);
		}

		return invItem;
	}

	/// <summary>
	/// Chooses a path from the item data: weapons, boosts, timed items, then everything else.
	/// Returns null when the id has no item data.
	/// </summary>
	public InvItem AddItem(int id, int lv, int num, long expiration)
	{
		ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(id);
		if (itemData == null)
		{
			return null;
		}

		InvItem invItem = FindInvItemByID(id);
		// A weapon is created once at the given level with count 1; adding one already owned
		// returns the existing entry unchanged.
		if (Singleton<GameMgr>.Instance.dataMgr.GetWeaponType(itemData) != GameEnums.eUnkown) // 무기
		{
			if (invItem == null)
			{
				invItem = NewInvItem(id, lv, 1, 0);
			}
		}
		else if (itemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
		{
			// Boosts stack: an existing entry gains num units, otherwise a new entry holds num.
			if (invItem == null)
			{
				invItem = NewInvItem(id, 0, num, 0);
			}
			else
			{
				AddInvItem(invItem.sk, num);
			}
		}
		else if (itemData.HasProperty(GameEnums.eItemExpiration))
		{
			invItem = AddItemExpiration(invItem, id, lv, num, expiration);
		}
		else // 일반 아이템 추가
		{
			// Other items always get a new entry, so repeated adds of one id leave several
			// entries.
			invItem = NewInvItem(id, 0, num, 0);
		}

		return invItem;
	}

	/// <summary>
	/// Only positive amounts are added; SetSoftCurrency then raises the change event and persists.
	/// </summary>
	public bool AddSoftCurrency(long amt)
	{
		if (0 >= amt)
		{
			return false;
		}

		SetSoftCurrency(softCurrency + amt);
		return true;
	}

	public bool AddHardCurrency(int amt)
	{
		if (0 >= amt)
		{
			return false;
		}

		SetHardCurrency(hardCurrency + amt);
		return true;
	}

	public bool SubSoftCurrency(long amt)
	{
		if (0 >= amt)
		{
			return false;
		}

		// Refusing amounts above the balance keeps the balance from going negative through these
		// methods.
		if (amt > softCurrency)
		{
			return false;
		}

		SetSoftCurrency(softCurrency - amt);
		return true;
	}

	public bool SubHardCurrency(int amt)
	{
		if (0 >= amt)
		{
			return false;
		}

		if (amt > hardCurrency)
		{
			return false;
		}

		SetHardCurrency(hardCurrency - amt);
		return true;
	}

	/// <summary>
	/// Only ids with WeaponRangeData and a level-table entry for the current level can be upgraded.
	/// The price is charged in the currency the table names and the level rises by one; if payment
	/// fails, the level stays.
	/// </summary>
	public bool UpgradeWeapon(int weaponID)
	{
		WeaponRangeData weaponRangeData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>(weaponID);
		if (null == weaponRangeData)
		{
			return false;
		}

		InvItem invItem = FindInvItemByID(weaponID);
		if (null == invItem)
		{
			return false;
		}

		WeaponLv weaponLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv(invItem.id, invItem.lv);
		if (null == weaponLv)
		{
			return false;
		}

		if (weaponLv.paymentType == GameEnums.eSoftCurrency)
		{
			if (false == SubSoftCurrency(weaponLv.upgradePrice.GetValue()))
			{
				return false;
			}

			SetInvItemLv(invItem.sk, invItem.lv + 1);
			return true;
		}
		else if (weaponLv.paymentType == GameEnums.eHardCurrency)
		{
			if (false == SubHardCurrency(weaponLv.upgradePrice.GetValue()))
			{
				return false;
			}

			SetInvItemLv(invItem.sk, invItem.lv + 1);
			return true;
		}

		// Payment types other than soft or hard currency fail without charging.
		return false;
	}

	/// <summary>
	/// Collects expired keys first and removes afterwards, because SubInvItem may remove entries
	/// from _invs while it is being scanned. Entries with euts 0 or below never expire.
	/// </summary>
	public void TryRemoveExpirationItems()
	{
		List<string> expirationKeys = null;
		for (int i = 0; i < _invs.Count; ++i)
		{
			InvItem invItem = _invs[i];
			if (0 >= invItem.euts)
			{
				continue;
			}

			long toCompareUtsTime = GHelper.GetUnixTimestampWithUtc();
			if (invItem.euts > toCompareUtsTime)
			{
				continue;
			}

			if (null == expirationKeys)
			{
				expirationKeys = new List<string>();
			}

			expirationKeys.Add(invItem.sk);
		}

		// Each expired entry raises the expiration event and loses one unit; a stack of 3 drops to
		// 2 and is caught again on the next call.
		if (null != expirationKeys)
		{
			for (int i = 0; i < expirationKeys.Count; ++i)
			{
				OnExpirationItem(expirationKeys[i]);
				SubInvItem(expirationKeys[i], 1);
			}
		}
	}

	/// <summary>
	/// int.MinValue marks a player who has rated; FromDictionary checks for it before setting the
	/// rate-it flag.
	/// </summary>
	public void HaveRatedThisGame()
	{
		rateItDeniedCount = int.MinValue;
		SecurityPlayerPrefs.SetInt("RateItDeniedCount", rateItDeniedCount);
		SecurityPlayerPrefs.Save();
	}

	public void DeniedRateThisGame(int deniedAmt)
	{
		rateItDeniedCount += deniedAmt;
		SecurityPlayerPrefs.SetInt("RateItDeniedCount", rateItDeniedCount);
		SecurityPlayerPrefs.Save();
	}

	public AchieverData GetAchieverData(string achieverID)
	{
		AchieverData achieverData = null;
		_achievers.TryGetValue(achieverID, out achieverData);
		return achieverData;
	}

	/// <summary>
	/// Creates the entry with state 0 if missing, then overwrites the value rather than adding to
	/// it.
	/// </summary>
	public AchieverData SetAchieverData(string achieverID, long currentValue)
	{
		AchieverData achieverData = GetAchieverData(achieverID);
		if (null == achieverData)
		{
			achieverData = new AchieverData();
			achieverData.achieverID = achieverID;
			achieverData.dataState = 0;
			_achievers.Add(achieverID, achieverData);
		}

		achieverData.curValue = currentValue;
		SaveAchievement();
		return achieverData;
	}

	private void SaveAchievement()
	{
		string achieverJson = JsonConvert.SerializeObject(_achievers);
		if (false == string.IsNullOrEmpty(achieverJson))
		{
			SecurityPlayerPrefs.SetString("Achievement", achieverJson);
			SecurityPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Only existing entries are incremented; for an unknown id nothing is saved and null is
	/// returned.
	/// </summary>
	public AchieverData IncrementAchievement(string achieverID, long incrementAmt)
	{
		AchieverData achieverData = GetAchieverData(achieverID);
		if (null != achieverData)
		{
			achieverData.curValue += incrementAmt;
			SaveAchievement();
		}

		return achieverData;
	}

	/// <summary>
	/// Sets bit 1 of the state without clearing others; after FinishAchievement sets bit 2 as well,
	/// the state is 3.
	/// </summary>
	public void CompleteAchievement(string achieverID)
	{
		AchieverData achieverData = GetAchieverData(achieverID);
		if (null != achieverData)
		{
			achieverData.dataState = achieverData.dataState | 1;
			SaveAchievement();
		}
	}

	public void FinishAchievement(string achieverID)
	{
		AchieverData achieverData = GetAchieverData(achieverID);
		if (null != achieverData)
		{
			achieverData.dataState = achieverData.dataState | 2;
			SaveAchievement();
		}
	}

	/// <summary>
	/// Adds the whole seconds elapsed since the previous call, e.g. calls at 30.4 s and 95.6 s add
	/// 30 and then 66, since Convert.ToInt64 rounds to the nearest integer.
	/// </summary>
	public void SavePlayedTime()
	{
		long currentAppRunningTime = Convert.ToInt64(Time.realtimeSinceStartup);
		long increasedPlayedTime = currentAppRunningTime - _cachedAppRunningTime;
		_cachedAppRunningTime = currentAppRunningTime;
		playedTime += increasedPlayedTime;
		SecurityPlayerPrefs.SetLong("PlayedTime", playedTime);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// The value is kept as given; this class never compares it with anything.
	/// </summary>
	public void SetLastSyncTime(long thatLastSyncTime)
	{
		lastSyncTime = thatLastSyncTime;
		SecurityPlayerPrefs.SetLong("LastSyncTime", lastSyncTime);
		SecurityPlayerPrefs.Save();
	}

	public void SetCloudOwnerID(string thatCloudOwnerID)
	{
		cloudOwnerID = thatCloudOwnerID;
		SecurityPlayerPrefs.SetString("CloudOwnerID", cloudOwnerID);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// Takes the 12 characters after the last dash and uppercases them, e.g. "ab-0123456789ab"
	/// gives "0123456789AB". With no dash it starts at index 0, and fewer than 12 characters there
	/// make Substring throw.
	/// </summary>
	public string GetShortUserID()
	{
		return userID.Substring(userID.LastIndexOf('-') + 1, 12).ToUpper();
	}

	/// <summary>
	/// Counts attempts per tutorial: the first call creates the entry at 0 and raises it to 1.
	/// </summary>
	public void TryTutorial(int tutorialID)
	{
		int count = 0;
		if (false == _clearTutorials.TryGetValue(tutorialID, out count))
		{
			_clearTutorials.Add(tutorialID, 0);
		}

		_clearTutorials[tutorialID]++;

		string clearTutorialJson = JsonConvert.SerializeObject(_clearTutorials);
		if (false == string.IsNullOrEmpty(clearTutorialJson))
		{
			SecurityPlayerPrefs.SetString("ClearTutorials", clearTutorialJson);
			SecurityPlayerPrefs.Save();
		}
	}

	public int CountTutorial(int tutorialID)
	{
		int count = -1;
		_clearTutorials.TryGetValue(tutorialID, out count);
		return count;
	}

	/******************************************************************************/
	/* Daily Mission                                                              */
	/******************************************************************************/
	public int CountSavedDailyMission()
	{
		return _sdmList.Count;
	}

	/// <summary>
	/// Hands each stored entry to the callback in list order.
	/// </summary>
	public void ForeachSavedDailyMission(Action<SavedDailyMission> callback)
	{
		for (int i = 0; i < _sdmList.Count; ++i)
		{
			callback(_sdmList[i]);
		}
	}

	/// <summary>
	/// Rebuilds the list from each mission's cachedSDM, dropping any previous entries, and persists
	/// it.
	/// </summary>
	public void SaveSavedDailyMission(List<DailyMission> dailyMissions)
	{
		_sdmList.Clear();
		for (int i = 0; i < dailyMissions.Count; ++i)
		{
			_sdmList.Add(dailyMissions[i].cachedSDM);
		}

		ChangedSavedDailyMission();
	}

	/// <summary>
	/// Persists the list as it stands, so changes made to entries in place reach storage only when
	/// this runs.
	/// </summary>
	public void ChangedSavedDailyMission()
	{
		string savedDailyMissionJson = JsonConvert.SerializeObject(_sdmList);
		if (false == string.IsNullOrEmpty(savedDailyMissionJson))
		{
			SecurityPlayerPrefs.SetString("SavedDailyMissions", savedDailyMissionJson);
			SecurityPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The default used when loading differs from the raw preference default; see FromDictionary.
	/// </summary>
	public void SetDailyMissionTimeSection(long timeSection)
	{
		dailyMissionTimeSection = timeSection;
		SecurityPlayerPrefs.SetLong("DailyMissionTimeSection", dailyMissionTimeSection);
		SecurityPlayerPrefs.Save();
	}

	/******************************************************************************/
	/* Attendance Mission(eDMCID_Attendance)                                      */
	/******************************************************************************/
	public SavedAttendanceMission GetSavedAttendanceMission()
	{
		return _savedAttendanceMission;
	}

	/// <summary>
	/// Replaces the record and persists it at once.
	/// </summary>
	public void SetSavedAttendanceMission(SavedAttendanceMission thatSavedAttendanceMission)
	{
		_savedAttendanceMission = thatSavedAttendanceMission;
		string attendanceMissionJson = JsonConvert.SerializeObject(_savedAttendanceMission);
		if (false == string.IsNullOrEmpty(attendanceMissionJson))
		{
			SecurityPlayerPrefs.SetString("AttendanceMission", attendanceMissionJson);
			SecurityPlayerPrefs.Save();
		}
	}

	/******************************************************************************/
	// Promotion Pack(202312) 프로모션
	/******************************************************************************/
	public SavedPromotionData GetSavedPromotionPack()
	{
		return _savedPromotionData;
	}

	/// <summary>
	/// Replaces the record and persists it at once; GetSavedPromotionPack returns this same
	/// instance.
	/// </summary>
	public void SetSavedPromotionData(SavedPromotionData thatSavedPromotionData)
	{
		_savedPromotionData = thatSavedPromotionData;
		string promotionPackJson = JsonConvert.SerializeObject(_savedPromotionData);
		if (false == string.IsNullOrEmpty(promotionPackJson))
		{
			SecurityPlayerPrefs.SetString("PromotionData", promotionPackJson);
			SecurityPlayerPrefs.Save();
		}
	}
}
