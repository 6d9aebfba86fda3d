using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 로컬 데이터 클래스 입니다.
/// 각각의 데이터는 조작방식에 따라 명시된 설명글을 따라 조작해야 합니다.
/// </summary>
public class SavedData
{
	const int			EQUIP_SLOT_BEGIN	=	26;
	const int			EQUIP_SLOT_END		=	31;

	string				_cloudOwnerID		=	string.Empty;
	/// <summary>
	/// 클라우드 소유자 아이디 입니다.
	/// </summary>
	public string		cloudOwnerID		{ get { return _cloudOwnerID; } }

	string				_userID				=	null;
	/// <summary>
	/// 유저 식별자 입니다.
	/// </summary>
	public string		userID				{ get { return _userID; } }

	string				_sessionID			=	null;
	/// <summary>
	/// 세션 식별자 입니다.
	/// </summary>
	public string		sessionID			{ get { return _sessionID; } }

	long				_lastSyncTime		=	0;
	/// <summary>
	/// 마지막 수정 일시를 에포크 타임(Unix time) 크로노스캐일 기준의 국제표준 시간대 초 단위로 기록한 값 입니다.
	/// </summary>
	public long			lastSyncTime		{ get { return _lastSyncTime; } }

	int					_heroID				=	0;
	/// <summary>
	/// 캐릭터 아이디 입니다.
	/// </summary>
	public int			heroID				{ get { return _heroID; } }
	/// <summary>
	/// 캐릭터 레벨 보안값 입니다.
	/// _heroLv.SetValue() 를 통해 값을 수정해야 합니다.
	/// </summary>
	public long			heroLv				{ get { return _heroLv.GetValue(); } }
	/// <summary>
	/// 캐릭터 경험치 보안값 입니다.
	/// _heroEXP.SetValue() 를 통해 값을 수정해야 합니다.
	/// </summary>
	public long			heroEXP				{ get { return _heroEXP.GetValue(); } }

	SecurityValue		_heroLv				=	new SecurityValue();
	SecurityValue		_heroEXP			=	new SecurityValue();

	int					_stamina			=	0;
	/// <summary>
	/// 스테미너를 가지고 있는 필드 입니다.
	/// </summary>
	public int			stamina				{ get { return _stamina; } }

	int					_staminaEx			=	0;
	/// <summary>
	/// 스테미너 여분을 가지고 있는 필드 입니다.
	/// </summary>
	public int			staminaEx			{ get { return _staminaEx; } }

	long				_staminaUpdatedTime	=	0;
	/// <summary>
	/// 스테미너가 마지막으로 갱신된 유닉스 시간 입니다.
	/// </summary>
	public long			staminaUpdatedTime	
	{
		get { return _staminaUpdatedTime; }
	}

	int					_staminaPromoRemainAmt		=	0;
	public int			staminaPromoRemainAmt		{ get { return _staminaPromoRemainAmt; } }

	long				_staminaPromoUpdatedTime	=	0;
	public long			staminaPromoUpdatedTime		{ get { return _staminaPromoUpdatedTime; } }

	int					_currentStageID		=	0;
	/// <summary>
	/// 소유자가 마지막으로 선택한 스테이지의 식별자 입니다.
	/// </summary>
	public int			currentStageID		{ get { return _currentStageID; } }

	public int			cachedHighStageID	{ get; private set; }

	SecurityValue		_softCurrency		=	new SecurityValue();
	/// <summary>
	/// 소프트 재화 입니다.
	/// SetSoftCurrency()를 통해 값을 수정해야 합니다.
	/// </summary>
	public long			softCurrency		{ get { return _softCurrency.GetValue(); } }

	SecurityValue		_hardCurrency		=	new SecurityValue();
	/// <summary>
	/// 하드 재화 입니다.
	/// SetHardCurrency()를 통해 값을 수정해야 합니다.
	/// </summary>
	public long			hardCurrency		{ get { return _hardCurrency.GetValue(); } }

	long				_cachedAppRunningTime	=	0;

	long				_playedTime			=	0;
	/// <summary>
	/// 플레이 시간 입니다.
	/// </summary>
	public long			playedTime			{ get { return _playedTime; } }

	int					_rateItDeniedCount	=	0;
	public int			rateItDeniedCount	{ get { return _rateItDeniedCount; } }

	List<InvItem>		_invs				=	new List<InvItem>();
	/// <summary>
	/// 아이템 인벤토리 입니다.
	/// NewInvItem(), AddInvItem(), SubInvItem(), SetInvItemLv() 를 통해 추가, 갱신, 제거를 해야 합니다.
	/// </summary>
	public IList<InvItem> invs				{ get { return _invs.AsReadOnly(); } }

	/// <summary>
	/// 어빌 아이템의 레벨 입니다.
	/// SetLvAtAbilUseItem()를 통해 값을 수정합니다.
	/// </summary>
	Dictionary<GameEnums,int> _passiveLvs				=	new Dictionary<GameEnums,int>();

	Dictionary<int,StageACL> _stageACL				=	new Dictionary<int,StageACL>();

	/// <summary>
	/// 장비의 각 장착 부위에 장착된 아이템의 일련번호 입니다.
	/// key : GameEnums.eXXX
	/// value : inv의 인벤토리 아이템 일련번호
	/// </summary>
	Dictionary<GameEnums,string> _eqs						=	new Dictionary<GameEnums,string>();

	int												defaultFlags					=	7;
	/// <summary>
	/// _savedFlags 에 SavedData.SavedFlags 를 명시적으로 저장하여 이 클라이언트 프로그램의 마지막 저장상태를 기록합니다.
	/// </summary>
	int												_savedFlags;
	Dictionary<int, CompleteMission>				_cms							=	new Dictionary<int, CompleteMission>();
	Dictionary<string, AchieverData>				_achievers						=	new Dictionary<string, AchieverData>();

	/// <summary>
	/// 튜토리얼을 한 번이라도 수행한 정보를 저장한다.
	/// KEY : 튜토리얼 아이디
	/// Value: 숫자가 1 이상일 경우 한 번이라도 수행한 것으로 처리한다.
	/// </summary>
	Dictionary<int, int>							_clearTutorials					=	new Dictionary<int, int>();


    /// <summary>
    /// 스테미너가 변동되었을 때 변경된 스테미너를 알려줍니다.
    /// 첫번째 매개변수는 현재 스테미너 양 입니다.
    /// 두번째 매개변수는 여분을 포함한 최대 스테미너 양 입니다.
    /// </summary>
    public event Action<long, long> onChangedStamina = (a, b) => { return; };

    /// <summary>
    /// 아이템의 유효기간이 만료되었을 때,
    /// 만료된 아이템의 고유번호를 알려줍니다.
    /// </summary>
    public event Action<string> onExpirationItem = (a) =>       { return; };

    /// <summary>
    /// 골드 수량이 변경되었을 때,
    /// 첫번째 매개변수는 변경된 후의 골드 수량입니다.
    /// 두번째 매개변수는 변경된 양 입니다.
    /// 음수는 차감되었다는 의미이며, 양수는 얻었다는 의미입니다.
    /// </summary>
    public event Action<long, long> onChangedSoftCurrency = (a, b) => { return; };

    /// <summary>
    /// 다이아 수량이 변경되었을 때,
    /// 첫번째 매개변수는 변경된 후의 다이아 수량입니다.
    /// 두번째 매개변수는 변경된 양 입니다.
    /// 음수는 차감되었다는 의미이며, 양수는 얻었다는 의미입니다.
    /// </summary>
    public event Action<long, long> onChangedHardCurrency = (a, b) => { return; };

    public SavedData() {
        
    }

    public void OnChangedStamina()
    {
        if( null != onChangedStamina )
        {
            HeroLv heroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(this.heroLv);
            // The reported maximum includes the stamina extension.
            int maxStaminaInclExAmt = heroLv.stamina + staminaEx;
            onChangedStamina(this.stamina, maxStaminaInclExAmt);
        }
    }

    public void OnExpirationItem(string serialKey)
    {
        if( null != onExpirationItem )
        {
            onExpirationItem(serialKey);
        }
    }

    public void OnChangedSoftCurrency(long changedValue)
    {
        if( null != onChangedSoftCurrency )
        {
            onChangedSoftCurrency(this.softCurrency, changedValue);
        }
    }

    public void OnChangedHardCurrency(long changedValue)
    {
        if( null != onChangedHardCurrency )
        {
            onChangedHardCurrency(this.hardCurrency, changedValue);
        }
    }	

	/// <summary>
	/// 로컬에 저장된 데이터를 dictionary 컨테이너로 변환합니다.
	/// </summary>
	/// <returns></returns>
	public Dictionary<string, object> LocalToDictionary()
	{
		Dictionary<string, object> dic				=	new Dictionary<string, object>();

		dic.Add("GameVer", SecurityPlayerPrefs.GetString("GameVer", string.Empty));

		dic.Add("CloudOwnerID", SecurityPlayerPrefs.GetString("CloudOwnerID", string.Empty));
		// A missing UserID or SessionID produces a new unique key on each call, so two calls can
		// disagree until the value is stored.
		dic.Add("UserID", SecurityPlayerPrefs.GetString("UserID", GHelper.GetUniqueSerialKey()));
		dic.Add("SessionID", SecurityPlayerPrefs.GetString("SessionID", GHelper.GetUniqueSerialKey()));

		dic.Add("HeroID", SecurityPlayerPrefs.GetInt("HeroID", 1));
		dic.Add("HeroLV", SecurityPlayerPrefs.GetLong("HeroLV", 1));
		dic.Add("HeroEXP", SecurityPlayerPrefs.GetLong("HeroEXP", 0));

		dic.Add("Stamina", SecurityPlayerPrefs.GetInt("Stamina", 0));
		dic.Add("StaminaExtension", SecurityPlayerPrefs.GetInt("StaminaExtension", 0));
		dic.Add("StaminaUpdatedTime", SecurityPlayerPrefs.GetLong("StaminaUpdatedTime", 0));

		dic.Add("StaminaPromoRemainAmt", SecurityPlayerPrefs.GetInt("StaminaPromoRemainAmt", 0));
		dic.Add("StaminaPromoUpdatedTime", SecurityPlayerPrefs.GetLong("StaminaPromoUpdatedTime", 0));

		dic.Add("CurrentStageID", SecurityPlayerPrefs.GetInt("CurrentStageID", 0));

		dic.Add("PassiveSkillLVs", SecurityPlayerPrefs.GetString("PassiveSkillLVs", string.Empty));
		dic.Add("StageACL", SecurityPlayerPrefs.GetString("StageACL", string.Empty));

		dic.Add("SoftCurrency", SecurityPlayerPrefs.GetLong("SoftCurrency", 0));
		dic.Add("HardCurrency", SecurityPlayerPrefs.GetLong("HardCurrency", 0));

		dic.Add("InvenItems", SecurityPlayerPrefs.GetString("InvenItems", string.Empty));
		dic.Add("EquipmentSlot", SecurityPlayerPrefs.GetString("EquipmentSlot", string.Empty));
		
		// defaultFlags is used only when no flags were ever stored.
		dic.Add("SavedFlags", SecurityPlayerPrefs.GetInt("SavedFlags", defaultFlags));
		dic.Add("CompletionMissions", SecurityPlayerPrefs.GetString("CompletionMissions", string.Empty));
		dic.Add("Achievement", SecurityPlayerPrefs.GetString("Achievement", string.Empty));

		dic.Add("RateItDeniedCount", SecurityPlayerPrefs.GetInt("RateItDeniedCount", 0));

		dic.Add("PlayedTime", SecurityPlayerPrefs.GetLong("PlayedTime", 0));

		dic.Add("ClearTutorials", SecurityPlayerPrefs.GetString("ClearTutorials", string.Empty));


		return dic;
	}

	/// <summary>
	/// 로컬에 저장된 데이터를 JSON 포맷의 string 으로 변환합니다.
	/// </summary>
	/// <returns></returns>
	public string LocalToJson()
	{
		return fastJSON.JSON.ToJSON(LocalToDictionary());
	}

	/// <summary>
	/// 가지고 있는 보안값을 SecurityPlayerPrefs 에 저장합니다.
	/// 주의!
	/// 서버에서 가져온 데이터로 클라이언트 데이터를 초기화하는 시점에서 호출하면 안됩니다. 
	/// 초기화된 데이터는 클라우드에 저장되어 있으므로 클라이언트에 같은 데이터를 기록하게 되면 데이터 동기화 준비시 데이터 충돌을 일으켜 클라이언트 데이터를 신뢰할 수 없게 됩니다.
	/// </summary>
	public void SaveToLocal()
	{
		// CloudOwnerID, GameVer and LastSyncTime are not written here; their own setters store
		// them.
		SecurityPlayerPrefs.SetString("UserID", this.userID);
		SecurityPlayerPrefs.SetString("SessionID", this.sessionID);

		SecurityPlayerPrefs.SetInt("HeroID", this.heroID);
		SecurityPlayerPrefs.SetLong("HeroLV", this.heroLv);
		SecurityPlayerPrefs.SetLong("HeroEXP", this.heroEXP);

		SecurityPlayerPrefs.SetInt("Stamina", this.stamina);
		SecurityPlayerPrefs.SetInt("StaminaExtension", this.staminaEx);
		SecurityPlayerPrefs.SetLong("StaminaUpdatedTime", this.staminaUpdatedTime);

		SecurityPlayerPrefs.SetInt("StaminaPromoRemainAmt", this.staminaPromoRemainAmt);
		SecurityPlayerPrefs.SetLong("StaminaPromoUpdatedTime", this.staminaPromoUpdatedTime);

		SecurityPlayerPrefs.SetInt("CurrentStageID", this.currentStageID);

		string passiveLvJson													=	fastJSON.JSON.ToJSON(this._passiveLvs);
		// An empty JSON result leaves the previously stored string in place.
		if(!string.IsNullOrEmpty(passiveLvJson))		SecurityPlayerPrefs.SetString("PassiveSkillLVs", passiveLvJson);

		string stageACLJson														=	fastJSON.JSON.ToJSON(this._stageACL);
		if(!string.IsNullOrEmpty(stageACLJson))		SecurityPlayerPrefs.SetString("StageACL", stageACLJson);

		SecurityPlayerPrefs.SetLong("SoftCurrency", this.softCurrency);
		SecurityPlayerPrefs.SetLong("HardCurrency", this.hardCurrency);

		string invenItemJson													=	fastJSON.JSON.ToJSON(this._invs);
		if(!string.IsNullOrEmpty(invenItemJson))		SecurityPlayerPrefs.SetString("InvenItems", invenItemJson);

		string equipmentJson													=	fastJSON.JSON.ToJSON(this._eqs);
		if(!string.IsNullOrEmpty(equipmentJson))		SecurityPlayerPrefs.SetString("EquipmentSlot", equipmentJson);

		SecurityPlayerPrefs.SetInt("SavedFlags", this._savedFlags);

		string completionMissionsJson											=	fastJSON.JSON.ToJSON(this._cms);
		if(!string.IsNullOrEmpty(completionMissionsJson))		SecurityPlayerPrefs.SetString("CompletionMissions", completionMissionsJson);

		string achieversJson													=	fastJSON.JSON.ToJSON(this._achievers);
		if(!string.IsNullOrEmpty(achieversJson))				SecurityPlayerPrefs.SetString("Achievement", achieversJson);

		string clearTutorialJson												=	fastJSON.JSON.ToJSON(this._clearTutorials);
		if( !string.IsNullOrEmpty(clearTutorialJson) )			SecurityPlayerPrefs.SetString("ClearTutorials", clearTutorialJson);

		SecurityPlayerPrefs.SetInt("RateItDeniedCount", this.rateItDeniedCount);
		
		SecurityPlayerPrefs.SetLong("PlayedTime", this.playedTime);

		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 서버에 저장된 데이터를 가져와서 로컬 데이터를 갱신합니다.
	/// </summary>
	/// <param name="dic"></param>
	public void FromDictionary(Dictionary<string, object> dic)
	{
		GHelper.DicToObject<string>(dic, "UserID", string.Empty, out this._userID);
		GHelper.DicToObject<string>(dic, "SessionID", GHelper.GetUniqueSerialKey(), out this._sessionID);

		GHelper.DicToObject<long>(dic, "LastSyncTime", 0, out this._lastSyncTime);
		

		GHelper.DicToObject<int>(dic, "Stamina", 0, out this._stamina);
		GHelper.DicToObject<int>(dic, "StaminaExtension", 0, out _staminaEx);
		GHelper.DicToObject<long>(dic, "StaminaUpdatedTime", 0, out this._staminaUpdatedTime);
		
		GHelper.DicToObject<int>(dic, "StaminaPromoRemainAmt", 0, out this._staminaPromoRemainAmt);
		GHelper.DicToObject<long>(dic, "StaminaPromoUpdatedTime", 0, out this._staminaPromoUpdatedTime);

		GHelper.DicToObject<int>(dic, "CurrentStageID", 0, out this._currentStageID);
        // A stored value of 0 means no stage was chosen, so the first configured default stage is
        // used. If there are no defaults, the value stays 0.
        if (0 == this._currentStageID)
        {
            foreach (int stageID in Singleton<GameMgr>.Instance.dataMgr.conf.defaultStages)
            {
                this._currentStageID = stageID;
                break;
            }
        }


		GHelper.DicToObject<int>(dic, "HeroID", 1, out this._heroID);
		long heroLvTemp											=	0;
		GHelper.DicToObject<long>(dic, "HeroLV", 1, out heroLvTemp);
		this._heroLv.SetValue(heroLvTemp);
		long heroEXPTemp										=	0;
		GHelper.DicToObject<long>(dic, "HeroEXP", 0, out heroEXPTemp);
		this._heroEXP.SetValue(heroEXPTemp);


		
		this._passiveLvs.Clear();
		string passiveLvJson									=	string.Empty;
		if( GHelper.DicToObject<string>(dic, "PassiveSkillLVs", string.Empty, out passiveLvJson) && 
			!string.IsNullOrEmpty(passiveLvJson) )
		{
			this._passiveLvs									=	fastJSON.JSON.ToObject<Dictionary<GameEnums, int>>(passiveLvJson);
		}

		this._stageACL.Clear();
		string stageACLJson									=	string.Empty;
		if( GHelper.DicToObject<string>(dic, "StageACL", string.Empty, out stageACLJson) &&
			!string.IsNullOrEmpty(stageACLJson))
		{
			this._stageACL									=	fastJSON.JSON.ToObject<Dictionary<int, StageACL>>(stageACLJson);
		}
		else
		{
            //데이터가 비어있다면 최초 가입 상태 입니다.
            //초기값으로 초기스테이지를 추가합니다.
			foreach(int stageID in Singleton<GameMgr>.Instance.dataMgr.conf.defaultStages)
			{
				StageACL stageACL			=	new StageACL();
				this._stageACL.Add(stageID, stageACL);
			}
		}
		// With no stage records the cache stays at -1. Otherwise it is the largest stage ID
		// present.
		cachedHighStageID					=	-1;
		foreach(var stage in this._stageACL)
		{
			if(cachedHighStageID < stage.Key)
			{
				cachedHighStageID			=	stage.Key;
			}
		}


		long softCurrencyTemp					=	0;
		GHelper.DicToObject<long>(dic, "SoftCurrency", 0, out softCurrencyTemp);
		this._softCurrency.SetValue(softCurrencyTemp);
		long hardCurrencyTemp				=	0;
		GHelper.DicToObject<long>(dic, "HardCurrency", 0, out hardCurrencyTemp);
		this._hardCurrency.SetValue(hardCurrencyTemp);


		
		string inventoryJson			=	string.Empty;
		this._invs.Clear();
		if( GHelper.DicToObject<string>(dic, "InvenItems", string.Empty, out inventoryJson) &&
			!string.IsNullOrEmpty(inventoryJson) )
		{
			this._invs							=	fastJSON.JSON.ToObject<List<InvItem>>(inventoryJson);
		}
		else
		{
            //데이터가 비어있다면 최초 가입 상태 입니다.
            //초기값으로 기본 무기를 인벤토리에 추가합니다.
			AddItem(Singleton<GameMgr>.Instance.dataMgr.conf.baseWeaponID, 1, 1, 0);
			AddItem(Singleton<GameMgr>.Instance.dataMgr.conf.baseMeeleeWeaponID, 1, 1, 0);
			AddItem(Singleton<GameMgr>.Instance.dataMgr.conf.baseThrowWeaponID, 1, 1, 0);
		}

        {
            // Inventories loaded from data are also checked, so a player who already has items
            // still gets the base throw weapon if it is absent.
            if (null == this.FindInvItemByID(Singleton<GameMgr>.Instance.dataMgr.conf.baseThrowWeaponID))
            {
                AddItem(Singleton<GameMgr>.Instance.dataMgr.conf.baseThrowWeaponID, 1, 1, 0);
            }
        }
        

		this._eqs.Clear();
		string equipmentJson				=	string.Empty;
		if( GHelper.DicToObject<string>(dic, "EquipmentSlot", string.Empty, out equipmentJson) &&
			!string.IsNullOrEmpty(equipmentJson) )
		{
			this._eqs							=	fastJSON.JSON.ToObject<Dictionary<GameEnums, string>>(equipmentJson);
		}
		else
		{
            //데이터가 비어있다면 최초 가입 상태 입니다.
            //지정된 무기를 장비합니다.
			IReadOnlyInvItem baseWeaponInvItem		=	this.FindInvItemByID(Singleton<GameMgr>.Instance.dataMgr.conf.baseWeaponID);
			// This relies on the three AddItem calls above having created the base items.
			// FindInvItemByID returns null for an item that is not held.
			EquipToSlot(baseWeaponInvItem.serialKey);
			IReadOnlyInvItem baseMeeleeWeaponInvItem=	this.FindInvItemByID(Singleton<GameMgr>.Instance.dataMgr.conf.baseMeeleeWeaponID);
			EquipToSlot(baseMeeleeWeaponInvItem.serialKey);
			IReadOnlyInvItem baseThrowWeaponInvItem	=	this.FindInvItemByID(Singleton<GameMgr>.Instance.dataMgr.conf.baseThrowWeaponID);
			EquipToSlot(baseThrowWeaponInvItem.serialKey);
		}


		GHelper.DicToObject<int>(dic, "SavedFlags", defaultFlags, out this._savedFlags);


		this._cms.Clear();
		string completionMissionsJson			=	string.Empty;
		if( GHelper.DicToObject<string>(dic, "CompletionMissions", string.Empty, out completionMissionsJson) &&
			!string.IsNullOrEmpty(completionMissionsJson) )
		{
			this._cms							=	fastJSON.JSON.ToObject<Dictionary<int, CompleteMission>>(completionMissionsJson);
		}


		GHelper.DicToObject<int>(dic, "RateItDeniedCount", 0, out this._rateItDeniedCount);


		this._achievers.Clear();
		string achieversJson					=	string.Empty;
		if( GHelper.DicToObject<string>(dic, "Achievement", string.Empty, out achieversJson) &&
			!string.IsNullOrEmpty(achieversJson) )
		{
			this._achievers						=	fastJSON.JSON.ToObject<Dictionary<string, AchieverData>>(achieversJson);
		}
		else
		{
			foreach(AchieverItem item in (IEnumerable<AchieverItem>)Singleton<GameMgr>.Instance.dataMgr.achievemTable)
			{
				AchieverData value				=	new AchieverData();
				value.achieverID				=	item.achieverID;
				value.curValue					=	0;
				value.dataState					=	(int)AchieverDataState.eRun;
				this._achievers.Add(value.achieverID, value);
			}
		}


		this._clearTutorials.Clear();
		string clearTutorialJson				=	string.Empty;
		if( GHelper.DicToObject<string>(dic, "ClearTutorials", string.Empty, out clearTutorialJson) &&
			!string.IsNullOrEmpty(clearTutorialJson) )
		{
			// Older data stored the tutorials as a plain list of IDs. Each listed ID is treated as
			// tried once.
			try
			{
				this._clearTutorials				=	fastJSON.JSON.ToObject<Dictionary<int, int>>(clearTutorialJson);
			}
			catch(Exception)
			{
				// 구 버전 시스템과 호환성을 유지하기 위해 try cache 하여 구버전 포맷으로 역직렬화를 시도한다.
				List<int> lecacy					=	fastJSON.JSON.ToObject<List<int>>(clearTutorialJson);
				for(int i = 0; i < lecacy.Count; ++i)
				{
					// A duplicate ID in the old list would make Add throw.
					this._clearTutorials.Add(lecacy[i], 1);
				}
			}
		}
		
		GHelper.DicToObject<long>(dic, "PlayedTime", 0, out this._playedTime);


		string savedGameVer				=	string.Empty;
		GHelper.DicToObject<string>(dic, "GameVer", string.Empty, out savedGameVer);
		if(string.IsNullOrEmpty(savedGameVer))
		{
			SecurityPlayerPrefs.SetString("GameVer", Application.version);
		}
		else if(Application.version != savedGameVer)
		{
			//여기 들어오면 게임을 업데이트 받은 것임
			SecurityPlayerPrefs.SetString("GameVer", Application.version);
			// A rate-it denied count of int.MinValue marks a player who has already rated. Such a
			// player is never asked again after an update. Otherwise, two or more denials raise
			// the flag to ask again.
			if(int.MinValue != rateItDeniedCount)
			{
				if(2 <= rateItDeniedCount)
				{
					IncludeSavedFlag(SavedFlags.eSavedFlagHaveToRateIt);
				}
			}
		}
	}
	
	/// <summary>
	/// 서버 데이터를 JSON 포맷의 string 값으로 받아서 FromDictionary()를 호출합니다.
	/// </summary>
	/// <param name="json"></param>
	public void FromJson(string json)
	{
		if(string.IsNullOrEmpty(json))
		{
			return;
		}
		Dictionary<string, object> dic	=	fastJSON.JSON.ToObject<Dictionary<string, object>>(json);
		// The locally stored session ID always replaces the server copy's value. Loading server
		// data therefore never changes this device's session.
		string sessionID				=	SecurityPlayerPrefs.GetString("SessionID", GHelper.GetUniqueSerialKey());
		if(dic.ContainsKey("SessionID"))
		{
			dic["SessionID"]			=	sessionID;
		}
		else
		{
			dic.Add("SessionID", sessionID);
		}
		FromDictionary(dic);
	}

	/// <summary>
	/// 지정된 SavedData.SavedFlags 를 포함하고 있는지 확인합니다.
	/// </summary>
	/// <param name="flag"></param>
	/// <returns></returns>
	public bool HasSavedFalg(SavedFlags flag)
	{
		// Every bit of flag must be set; for a combined flag, a partial match returns false.
		return (_savedFlags & (int)flag) == (int)flag;
	}

	/// <summary>
	/// SavedData.SavedFlags 를 명시적으로 포함하도록 지정하고 저장합니다.
	/// </summary>
	/// <param name="flag"></param>
	public void IncludeSavedFlag(SavedFlags flag)
	{
		this._savedFlags				|=	(int)flag;
		SecurityPlayerPrefs.SetInt("SavedFlags", this._savedFlags);
		SecurityPlayerPrefs.Save();
	}
	
	/// <summary>
	/// 지정된 SavedData.SavedFlags 만을 제외하도록 지정하고 저장합니다.
	/// </summary>
	/// <param name="flag"></param>
	public void RemoveSavedFalg(SavedFlags flag)
	{
		this._savedFlags				&=	~(int)flag;
		SecurityPlayerPrefs.SetInt("SavedFlags", this._savedFlags);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 소프트 화폐의 잔량을 명시적으로 지정합니다.
	/// </summary>
	/// <param name="currency"></param>
	public void SetSoftCurrency(long currency)
	{
        // The delta must be taken before the new value is stored, because softCurrency reads the
        // stored value. For example, 100 set to 70 reports -30.
        long changedValue = currency - this.softCurrency;
		this._softCurrency.SetValue(currency);
        OnChangedSoftCurrency(changedValue);

		SecurityPlayerPrefs.SetLong("SoftCurrency", this.softCurrency);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 하드 화폐의 잔량을 명시적으로 지정합니다.
	/// </summary>
	/// <param name="currency"></param>
	public void SetHardCurrency(long currency)
	{
        // The delta is taken before SetValue for the same reason as in SetSoftCurrency.
        long changedValue = currency - this.hardCurrency;
        this._hardCurrency.SetValue(currency);
        OnChangedHardCurrency(changedValue);

		SecurityPlayerPrefs.SetLong("HardCurrency", this.hardCurrency);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 완료한 미션 로그를 초기화합니다.
	/// </summary>
	public void ClearMissions()
	{
		this._cms.Clear();
		SecurityPlayerPrefs.SetString("CompletionMissions", fastJSON.JSON.ToJSON(this._cms));
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 로그에 기록된 완료한 미션의 수량을 체크합니다.
	/// </summary>
	/// <returns></returns>
	public int CountCompletionMission()
	{
		return this._cms.Count;
	}

	/// <summary>
	/// 명시된 미션 아이디가 완료한 로그에 존재하는지 체크합니다.
	/// </summary>
	/// <returns></returns>
	public bool IsCompletionMission(int missionID)
	{
		return this._cms.ContainsKey(missionID);
	}
	
	/// <summary>
	/// 명시된 미션 아이디들이 완료한 로그에 존재하지 않다면 추가합니다.
	/// </summary>
	public void AddCompletionMissions(List<CompleteMission> completionMissions)
	{
		bool assumptiveModification		=	false;
		foreach(var each in completionMissions)
		{
			if( this._cms.ContainsKey(each.missionID) )
			{
				continue;
			}
			// Missions already logged are skipped. Storage is written only when at least one was
			// added.
			this._cms.Add(each.missionID, each);
			assumptiveModification		=	true;
		}
		if(assumptiveModification)
		{
			SecurityPlayerPrefs.SetString("CompletionMissions", fastJSON.JSON.ToJSON(this._cms));
			SecurityPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 명시된 미션 아이디들이 완료한 로그에 존재한다면 제거합니다.
	/// </summary>
	/// <param name="completionMissions"></param>
	public void RemoveCompletionMissions(List<CompleteMission> completionMissions)
	{
		foreach(var each in completionMissions)
		{
			// IDs not in the log are ignored, and storage is rewritten even if nothing changed.
			this._cms.Remove(each.missionID);
		}
		SecurityPlayerPrefs.SetString("CompletionMissions", fastJSON.JSON.ToJSON(this._cms));
		SecurityPlayerPrefs.Save();

	}

	// 내부적으로만 사용하기 위해 함수의 접근 한정자를 public 으로 놔둘 수 없음.
	InvItem FindItemByID(int itemID)
	{
		for(int i = 0; i < this._invs.Count; ++i)
		{
			if(this._invs[i].id != itemID)
			{
				continue;
			}
			return this._invs[i];
		}
		return null;
	}

	/// <summary>
	/// 명시된 itemID의 소지유무를 검사하여 소지하고 있다면 유니크한 고유값을 가진 인벤토리 아이템을, 소지하고 있지 않다면 null 을 반환합니다.
	/// </summary>
	/// <param name="itemID"></param>
	/// <returns></returns>
	public IReadOnlyInvItem FindInvItemByID(int itemID)
	{
		return FindItemByID(itemID);
	}


	// 내부적으로만 사용하기 위해 함수의 접근 한정자를 public 으로 놔둘 수 없음.
	InvItem FindItemBySK(string sk)
	{
		if(string.IsNullOrEmpty(sk))
		{
			return null;
		}

		foreach( InvItem each in _invs )
		{
			if( each.sk == sk )
			{
				return each;
			}
		}

		return null;
	}

	/// <summary>
	/// 명시된 sk의 소지유무를 검사하여 소지하고 있다면 유니크한 고유값을 가진 인벤토리 아이템을, 소지하고 있지 않다면 null 을 반환합니다.
	/// </summary>
	/// <param name="sk"></param>
	/// <returns></returns>
	public IReadOnlyInvItem FindInvItemBySK(string sk)
	{
		return FindItemBySK(sk);
	}



	/// <summary>
	/// 새로운 인벤토리 아이템을 생성해서 _invs 컨테이너에 추가합니다.
	/// </summary>
	public InvItem NewInvItem(int id, int lv, int num, long expiration)
	{
		InvItem newItem			=	new InvItem();
		newItem.id				=	id;
		newItem.sk				=	GHelper.GetUniqueSerialKey();
		newItem.num				=	num;
		newItem.lv				=	lv;
		newItem.euts			=	expiration;
		this._invs.Add(newItem);
		SaveInvItems();
		return newItem;
	}


	/// <summary>
	/// 인벤토리 아이템의 num 파라미터 만큼 갯수를 추가합니다.
	/// </summary>
	/// <param name="sk"></param>
	/// <param name="num"></param>
	void AddInvItem(string sk, int num)
	{
		InvItem invItem			=	FindItemBySK(sk);
		invItem.num				+=	num;
		SaveInvItems();
	}



    /// <summary>
	/// 인벤토리 아이템의 num 파라미터 만큼 갯수를 차감합니다.
    /// 아이템을 차감하고 아이템의 수량이 0개보다 작거나 같으면 인벤토리에서 아이템을 제거합니다.
    /// </summary>
	/// <param name="sk"></param>
	/// <param name="num"></param>
    public void SubInvItem(string sk, int num)
    {
        InvItem invItem = FindItemBySK(sk);
        invItem.num -= num;
        // A count that reaches 0 or below removes the whole entry from the inventory.
        if (0 >= invItem.num)
        {
            this._invs.Remove(invItem);
        }
        SaveInvItems();
    }

	/// <summary>
	/// 인벤토리 아이템의 lv 파라미터로 새로운 값을 지정합니다.
	/// </summary>
	/// <param name="sk"></param>
	/// <param name="lv"></param>
	public void SetInvItemLv(string sk, int lv)
	{
		InvItem invItem			=	FindItemBySK(sk);
		invItem.lv				=	lv;
		SaveInvItems();
	}

	/// <summary>
	/// _invs 컨테이너를 JSON 포맷으로 저장합니다.
	/// </summary>
	void SaveInvItems()
	{
		string inventoryJson	=	fastJSON.JSON.ToJSON(this._invs);
		if(!string.IsNullOrEmpty(inventoryJson))
		{
			SecurityPlayerPrefs.SetString("InvenItems", inventoryJson);
			SecurityPlayerPrefs.Save();
		}
	}



	/// <summary>
	/// 주어진 장비 슬롯에 장착된 아이템의 sk (serial key) 값을 반환 합니다.
	/// </summary>
	/// <param name="eInvSlot"></param>
	/// <returns></returns>
	public string GetEquipmentSlot(GameEnums eInvSlot)
	{
		string invSerialKey		=	string.Empty;
		_eqs.TryGetValue(eInvSlot, out invSerialKey);
		return invSerialKey;
	}


	/// <summary>
	/// 주어진 아이템이 장착이 되어 있는지 표기 합니다.
	/// </summary>
	/// <param name="sk"></param>
	/// <returns></returns>
	public bool IsEquipped(string sk)
	{
		foreach(var each in _eqs)
		{
			if(each.Value == sk)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 장비아이템을 장착 합니다.
	/// 장착중인 타입의 장비는 자동으로 해제 합니다.
	/// </summary>
	/// <param name="sk"></param>
	public bool EquipToSlot(string sk)
	{
		if(string.IsNullOrEmpty(sk))
		{
			return false;
		}
		IReadOnlyInvItem invItem		=	FindInvItemBySK(sk);
		if(null == invItem)
		{
			return false;
		}
		ItemData itemInfo	=	Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(invItem.itemID);
		if(null == itemInfo)
		{
			return false;
		}
		// Both bounds are exclusive, so only slot types strictly between EQUIP_SLOT_BEGIN and
		// EQUIP_SLOT_END are accepted. Equipping replaces whatever serial key that slot held.
		if( (EQUIP_SLOT_BEGIN >= (int)itemInfo.st) || ((int)itemInfo.st >= EQUIP_SLOT_END) )
		{
			return false;
		}
		this._eqs[itemInfo.st]			=	invItem.serialKey;
		SecurityPlayerPrefs.SetString("EquipmentSlot", fastJSON.JSON.ToJSON(this._eqs));
		SecurityPlayerPrefs.Save();
		return true;
	}


	/// <summary>
	/// 사용자 식별자를 명시적으로 지정합니다.
	/// </summary>
	/// <param name="myUserID"></param>
	public void SetUserID(string myUserID)
	{
		this._userID			=	myUserID;
		SecurityPlayerPrefs.SetString("UserID", this.userID);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 캐릭터 레벨을 명시적으로 지정합니다.
	/// </summary>
	/// <param name="lv"></param>
	public void SetCharacterLevel(int lv)
	{
        // The table is looked up with a zero-based level. Accepted lv values are 1 to
        // heroMaxLevel; anything else returns without change. For example, lv 5 becomes conv 4:
        // the hero is reset to level 1 with 0 experience, then given the accumulated experience of
        // entry 4, and SaveExp levels up to match.
        int conv = lv - 1;
        if (0 > conv)
        {
            return;
        }
        
        if (Singleton<GameMgr>.Instance.dataMgr.conf.heroMaxLevel <= conv)
        {
            return;
        }


        this._heroLv.SetValue(1);
        this._heroEXP.SetValue(0);

        if (0 < conv)
        {
            //에디터에서 문제가 있을 시 목표로하는 레벨에서 1차감한 레벨로 조절해 보라(레벨 데이터 테이블의 인덱스 오류)
            HeroLv heroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(conv);
            if (null != heroLv)
            {
                SaveExp(heroLv.accExpReq);
            }
        }
	}

	/// <summary>
	/// 캐릭터 레벨을 incAmt의 값 만큼 증가 시킵니다.
	/// </summary>
	/// <param name="incAmt"></param>
	public void IncreaseCharacterLevel(int incAmt)
	{
		this._heroLv.SetValue(this.heroLv + incAmt);
        if (0 < incAmt)
        {
            // The maximum is read after the level is raised, so the refill uses the new level's
            // stamina plus the extension.
            HeroLv heroLvInfo = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(this.heroLv);
            int maxAmt = heroLvInfo.stamina + this.staminaEx;
            ChargeStamina(maxAmt, GHelper.GetUnixTimestampWithUTC());
        }
		SecurityPlayerPrefs.SetLong("HeroLV", this.heroLv);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 캐릭터 경험치를 지정하고 레벨을 증가시킵니다.
	/// </summary>
	/// <param name="expAmt"></param>
	public int SaveExp(long expAmt)
	{
		this._heroEXP.SetValue(this.heroEXP + expAmt);
        int lvUpCnt = 0;
		// accExpReq is compared against total accumulated experience, not experience within a
		// level. Each pass raises the level by one, so a large gain can cross several levels. The
		// loop stops at heroMaxLevel even if experience is left over.
		while(heroLv < Singleton<GameMgr>.Instance.dataMgr.conf.heroMaxLevel)
		{
            HeroLv lvData = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(this.heroLv);
			if(lvData.accExpReq > this.heroEXP)
			{
				break;
			}
			// Each level gained also refills stamina to the new maximum through
			// IncreaseCharacterLevel.
			IncreaseCharacterLevel(1);
            lvUpCnt++;
		}
		SecurityPlayerPrefs.SetLong("HeroEXP", this.heroEXP);
		SecurityPlayerPrefs.Save();

        return lvUpCnt;
	}

	/// <summary>
	/// 스테미너를 소모합니다.
	/// 스테미너의 값이 모자라면 false 를 반환합니다.
	/// </summary>
	/// <param name="staminaAmt"></param>
	/// <returns></returns>
	public bool TryConsumeStamina(int staminaAmt, long consumedTime)
	{
		if( 0 < staminaAmt &&  staminaAmt <= this.stamina )
		{
            HeroLv heroLvInfo = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(this.heroLv);
			// If stamina was at or above the full amount before this spend, regeneration is
			// measured from the spend time. Otherwise the earlier regeneration time is kept so
			// partial progress is not lost.
			if( heroLvInfo.stamina + staminaEx <= stamina)
			{
				this._staminaUpdatedTime	=	consumedTime;
				SecurityPlayerPrefs.SetLong("StaminaUpdatedTime", this._staminaUpdatedTime);
			}
			this._stamina					-=	staminaAmt;
			SecurityPlayerPrefs.SetInt("Stamina", this._stamina);
			SecurityPlayerPrefs.Save();
			OnChangedStamina();
			return true;

		}
		return false;
	}

	/// <summary>
	/// 마지막 갱신 시간 이후로 경과한 시간만큼 스테미너 프로모션 잔량을 최대치 범위 내에서 증가시킵니다.
	/// </summary>
	public void UpdateStaminaPromoVariation()
	{
        long staminaPromoTime    =   Singleton<GameMgr>.Instance.dataMgr.conf.staminaPromoTime;
        int  staminaPromoMax     =   Singleton<GameMgr>.Instance.dataMgr.conf.staminaPromoMax;
		long curUtc				 =	GHelper.GetUnixTimestampWithUTC();
		// At or above the maximum the timestamp is left alone. ConsumeStaminaPromo restarts it
		// when the count first drops below the maximum.
		if( staminaPromoMax > staminaPromoRemainAmt )
		{
			//지난 시간
            long diffTime	 = curUtc - staminaPromoUpdatedTime;
            //지난 시간을 프로모션 시간으로 나눴을 때 몫
            long quotient    = diffTime / staminaPromoTime;
			if( 0 < quotient )
			{
                //몫 만큼 금액을 상승
				_staminaPromoRemainAmt	+=	(int)quotient;
				// Several elapsed intervals can overshoot, so the count is clamped back to
				// staminaPromoMax.
				if(staminaPromoMax < staminaPromoRemainAmt)
				{
					_staminaPromoRemainAmt	=	staminaPromoMax;
				}
				// Keep the unused part of the interval by backdating the timestamp instead of
				// setting it to now. For example, with staminaPromoTime 600 and 1500 seconds
				// elapsed, two units are added and the timestamp becomes curUtc - 300, so the next
				// unit comes after 300 more seconds.
				_staminaPromoUpdatedTime	=	curUtc - (diffTime % staminaPromoTime);
				SecurityPlayerPrefs.SetInt("StaminaPromoRemainAmt", staminaPromoRemainAmt);
				SecurityPlayerPrefs.SetLong("StaminaPromoUpdatedTime", staminaPromoUpdatedTime);
				SecurityPlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// 스테미너 프로모션 값을 소비합니다.
	/// </summary>
	public bool ConsumeStaminaPromo()
	{
        int staminaPromoMax  = Singleton<GameMgr>.Instance.dataMgr.conf.staminaPromoMax;
		long curUtc				=	GHelper.GetUnixTimestampWithUTC();
		if(0 >= staminaPromoRemainAmt)
		{
			return false;
		}
		_staminaPromoRemainAmt		-=	1;
		if( 0 < staminaPromoMax )
		{
			// A count that has just dropped from full starts a new accrual interval at this
			// moment. While the count sat at the maximum, UpdateStaminaPromoVariation never
			// advanced the timestamp. For example, with a maximum of 3, the clock restarts only on
			// the consume that leaves 2.
			if( (staminaPromoMax - 1) == staminaPromoRemainAmt )
			{
				_staminaPromoUpdatedTime	=	curUtc;
			}
		}
		SecurityPlayerPrefs.SetInt("StaminaPromoRemainAmt", staminaPromoRemainAmt);
		SecurityPlayerPrefs.SetLong("StaminaPromoUpdatedTime", staminaPromoUpdatedTime);
		SecurityPlayerPrefs.Save();
		return true;
	}

    public bool ExpandStamina(int amt)
    {
        if (0 < amt)
        {
            _staminaEx += amt;
            // The extension is capped at conf.staminaExpandMax. The call still returns true when
            // the cap absorbs the whole amount.
            if (Singleton<GameMgr>.Instance.dataMgr.conf.staminaExpandMax < _staminaEx)
            {
                _staminaEx = Singleton<GameMgr>.Instance.dataMgr.conf.staminaExpandMax;
            }
            SecurityPlayerPrefs.SetInt("StaminaExtension", _staminaEx);
            SecurityPlayerPrefs.Save();
            return true;
        }
        return false;
    }

	/// <summary>
	/// 스테미나를 최대치 범위 내에서 충전합니다.
	/// </summary>
	/// <param name="amt"></param>
	/// <returns></returns>
	public bool ChargeStamina(int amt, long updatedTime)
	{
		if(0 >= amt)
		{
			return false;
		}
		this._stamina				+=	amt;
        HeroLv heroLvInfo = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(this.heroLv);
		int maxStaminaInclExAmt		=	heroLvInfo.stamina + staminaEx;
		// Stamina never exceeds the level's stamina plus the extension, however large amt is.
		if(maxStaminaInclExAmt < this._stamina)
		{
			this._stamina			=	maxStaminaInclExAmt;
		}
		SecurityPlayerPrefs.SetInt("Stamina", this._stamina);
		OnChangedStamina();
		// Passing 0 or less charges stamina without touching the regeneration timestamp.
		if(0 < updatedTime)
		{
			this._staminaUpdatedTime	=	updatedTime;
			SecurityPlayerPrefs.SetLong("StaminaUpdatedTime", this._staminaUpdatedTime);
		}

		SecurityPlayerPrefs.Save();
		return true;
	}

	/// <summary>
	/// 명시된 어빌 아이템 타입의 레벨을 반환합니다.
	/// Range : 1 ~ eAbilUseItemAmt
	/// </summary>
	/// <returns></returns>
	public int GetLvAtAbilUseItem(GameEnums eAbilUseItemType)
	{
		// Both ends of the range are exclusive markers. Types outside it return -1 rather than a
		// level.
		if( !((GameEnums.eAbilUseItemBegin < eAbilUseItemType) && (eAbilUseItemType < GameEnums.eAbilUseItemEnd)) )
		{
			return -1;	// out of range
		}
		int skillLv							=	1;
		if(this._passiveLvs.TryGetValue(eAbilUseItemType, out skillLv))
		{
			return skillLv;
		}
		// A type with no stored level gets 1 and is put in the table. It reaches storage only on
		// the next save of PassiveSkillLVs.
		this._passiveLvs.Add(eAbilUseItemType, 1);
		return this._passiveLvs[eAbilUseItemType];
	}

	public bool LevelUpAtAbilUseItem(int itemID, out GameEnums cause)
	{
		cause								=	GameEnums.eUnkown;
		ItemData itemInfo	=	Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(itemID);
		if(null == itemInfo)
		{
			return false;
		}

		GameEnums abilType					=	itemInfo.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		int levelUpPrice					=	GHelper.GetLvUpPriceByAbilUseItem(itemInfo.id);
        if (0 >= levelUpPrice)
        {
            return false;
        }
        // The price is taken before the level is read, so a failed payment leaves the level
        // unchanged and reports eSoftCurrency.
        if (false == Singleton<GameMgr>.Instance.savedData.SubSoftCurrency(levelUpPrice))
        {
            cause = GameEnums.eSoftCurrency;
            return false;
        }
		int skillLv							=	GetLvAtAbilUseItem(abilType);
		// The price is already taken at this point, and the level always rises by exactly one.
		SetLvAtAbilUseItem(abilType, skillLv + 1);
		return true;
	}

	public void SetLvAtAbilUseItem(GameEnums eAbilUseItemType, int lv)
	{
                
        this._passiveLvs[eAbilUseItemType]		=	lv;
		string passiveSkillLVsJson				=	fastJSON.JSON.ToJSON(this._passiveLvs);
		if(!string.IsNullOrEmpty(passiveSkillLVsJson))
		{
			SecurityPlayerPrefs.SetString("PassiveSkillLVs", passiveSkillLVsJson);
			SecurityPlayerPrefs.Save();
		}

	}

	/// <summary>
	/// 명시된 스테이지 식별자의 ACL 객체를 반환합니다.
	/// </summary>
	/// <param name="stageID"></param>
	/// <returns></returns>
	public StageACL GetStageACL(int stageID)
	{
		StageACL ret		=	null;
		this._stageACL.TryGetValue(stageID, out ret);
		return ret;
	}

	/// <summary>
	/// 명시된 스테이지 식별자의 ACL 소지 여부를 체크합니다.
	/// </summary>
	/// <param name="stageID"></param>
	/// <returns></returns>
	public bool HasStageACL(int stageID)
	{
		return ((null != this.GetStageACL(stageID)) ? true : false);
	}

	/// <summary>
	/// 보유한 전체 스테이지 ACL 중 승리한 횟수를 합산해 반환합니다.
	/// </summary>
	/// <returns></returns>
	public int CountStageClear()
	{
		int ret				=	0;

		foreach(var each in this._stageACL)
		{
			ret				+=	each.Value.successCount;
		}

		return ret;
	}

	/// <summary>
	/// 명시된 스테이지 식별자의 ACL 성공, 실패 카운트를 갱신합니다.
	/// </summary>
	/// <param name="stageID"></param>
	/// <param name="successCount"></param>
	/// <param name="failureCount"></param>
	public void UpdateStageACL(int stageID, int successCount, int failureCount)
	{
		StageACL stageACL							=	this.GetStageACL(stageID);
        if(null == stageACL)
        {
            return;
        }
		// The given counts are added to the stored totals, not assigned.
		stageACL.successCount						+=	successCount;
		stageACL.failureCount						+=	failureCount;

		string stageACLJson							=	fastJSON.JSON.ToJSON(this._stageACL);
		if(!string.IsNullOrEmpty(stageACLJson))
		{
			SecurityPlayerPrefs.SetString("StageACL", stageACLJson);
			SecurityPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 스테이지 ACL 이 존재하지 않는다면 스테이지 ACL 컨테이너에 추가합니다.
	/// </summary>
	/// <param name="thatStageID"></param>
	public void AddStageACL(int thatStageID)
	{
        // Stage IDs unknown to the stage data are ignored, so no record is created for them.
        if ( null == Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(thatStageID) )
        {
            return;
        }

		bool assumptiveModification		=	false;
		StageACL stageACL				=	null;
		if(!this._stageACL.TryGetValue(thatStageID, out stageACL))
		{
			stageACL					=	new StageACL();
			stageACL.successCount		=	0;
			stageACL.failureCount		=	0;
			this._stageACL.Add(thatStageID, stageACL);
			assumptiveModification		=	true;
		}
		// The cache is raised even when the stage record already existed.
		if(cachedHighStageID < thatStageID)
		{
			cachedHighStageID			=	thatStageID;
		}

		if(assumptiveModification)
		{
			string stageACLJson			=	fastJSON.JSON.ToJSON(this._stageACL);
			if(!string.IsNullOrEmpty(stageACLJson))
			{
				SecurityPlayerPrefs.SetString("StageACL", stageACLJson);
				SecurityPlayerPrefs.Save();
			}
		}
	}

	public void SetCurrentStageID(int thatStageID)
	{
		this._currentStageID		=	thatStageID;
		SecurityPlayerPrefs.SetInt("CurrentStageID", this._currentStageID);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 1. 인벤토리에서 지정된 아이템을 찾습니다.
	/// 2. 지정된 아이템을 소지하고 있다면 매개변수에 명시된 소비 행위를 명세하는 람다식(혹은 델리게이트) 실행합니다.
	/// 3. 람다식(혹은 델리게이트)의 실행이 성공적이라면 아이템을 1개 소비시킵니다.
	/// </summary>
	/// <returns></returns>
	public bool ConsumeItem(IReadOnlyInvItem invItem, Func<IReadOnlyInvItem, bool> toComsume)
	{
		if(null == invItem)
		{
			return false;
		}
		// A held entry with a count of 0 or less cannot be consumed, and the callback is not run.
		if(0 >= invItem.number)
		{
			return false;
		}
		// The unit is deducted only if the callback reports success.
		bool ret			=	toComsume(invItem);
		if(false == ret)
		{
			return false;
		}
		SubItem(invItem.serialKey, 1);
		return true;
	}


	/// <summary>
	/// 명시된 sk로 소유 아이템을 찾아서 소지 갯수가 num 파라미터 이상이면 차감하고 SavedData.invs 컨테이너에 있는 데이터를 갱신합니다.
	/// 인벤토리에 아이템이 없거나, 지정된 갯수 이상을 소지하고 있지 않다면 false 를 반환합니다.
	/// num 이 음수 혹은 0일 경우는 인벤토리의 아이템을 삭제합니다.
	/// </summary>
	/// <param name="sk">StoreItem.sk</param>
	/// <param name="num"></param>
	public bool SubItem(string sk, int num)
	{
		IReadOnlyInvItem invItem			=	FindInvItemBySK(sk);
		if(null == invItem)
		{
			return false;
		}

		// Only positive counts are checked against the amount held.
		if( (0 < num) && (num > invItem.number) )
		{
			return false;
		}

		SubInvItem(sk, num);
		return true;
	}


	/// <summary>
	/// 명시된 sk로 소유 아이템을 찾아서 지정된 만료 시간을 더합니다. 업데이트 된 유닉스타임은 invs의 인벤토리 항목을 참조하여 확인합니다.
	/// addExpiration 이 양수일 때에는 만료시간을 늘립니다.
    /// addExpiration 이 음수일 때에는 만료시간을 줄입니다.
    /// 만료시간이 0 이하일 경우에는 시간이 무한입니다.
	/// </summary>
	public bool AddExpirationTime(string sk, long addExpiration)
	{
		// The writable InvItem is needed because the read-only view cannot change the expiration.
		InvItem invItem				=	FindItemBySK(sk);	// 주의, 여기서 함수 접근 한정자를 IReadOnlyInvItem 으로 구분하면 값을 추가하지 못함
		if(null == invItem)
		{
			return false;
		}

		invItem.euts				+=	addExpiration;
		SaveInvItems();
		return true;
	}

    /// <summary>
    /// 소지하고 있으면, 만료기간만을 변경시킨다.
    /// 이미 만료된 아이템이라면 아이템 1개를 차감하고 새로운 만료기간으로 인벤토리 아이템을 생성한다.
    /// 만료기간이 0 이하이면 각각의 할당 되는 시간은 무한이다.
    /// </summary>
	IReadOnlyInvItem AddItemExpiration(IReadOnlyInvItem invItem, int id, int lv, int num, long expiration)
	{
		if(null != invItem)
		{
			// An expiration at or before now counts as expired, including 0. One unit is taken
			// away and a fresh entry is created below.
			if( invItem.expiration <= GHelper.GetUnixTimestampWithUTC() )
			{
				SubItem(invItem.serialKey, 1);
				invItem			=	null;
			}
		}
		if(null == invItem)
		{
			// The new entry expires expiration seconds from now in UTC. The lv argument is not
			// used; the level is always 0.
			DateTime validityPeriod		=	System.DateTime.UtcNow.AddSeconds(expiration);	// 보존용이므로 무조건 공유 UTC 시간기준
			invItem						=	NewInvItem(id, 0, 1, GHelper.ToUnixTimeByDateTime(validityPeriod));
		}
		else
		{
			// A live entry keeps its serial key; only its expiration moves by the given seconds.
			AddExpirationTime(invItem.serialKey, expiration);
		}
		return invItem;
	}

	/// <summary>
	/// 장비 아이템, 소비 아이템을 추가합니다.
	/// </summary>
	/// <param name="id"></param>
	/// <param name="lv"></param>
	/// <param name="num"></param>
	public IReadOnlyInvItem AddItem(int id, int lv, int num, long expiration)
	{
		ItemData itemInfo	=	Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(id);
		if(null == itemInfo)
		{
			return null;
		}
		IReadOnlyInvItem invItem		=	FindInvItemByID(id);

		// Weapons are kept once per item ID. The lv argument is used only when the weapon is first
		// created, and num is ignored.
		if(GameEnums.eUnkown != itemInfo.GetPropertyByRange(GameEnums.eGunBegin, GameEnums.eGunEnd) ||
			GameEnums.eUnkown != itemInfo.GetPropertyByRange(GameEnums.eMeleeBegin, GameEnums.eMeleeEnd) ||
			GameEnums.eUnkown != itemInfo.GetPropertyByRange(GameEnums.eThrowBegin, GameEnums.eThrowEnd))
		{//무기일 경우
			if(null == invItem)
			{
				invItem					=	NewInvItem(id, lv, 1, 0);
			}
		}
		else if( itemInfo.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd) )
		{	//부스터 아이템일 경우
			if(null == invItem)
			{
				invItem					=	NewInvItem(id, 0, num, 0);
			}
			else
			{
				// Booster items stack on one entry per item ID.
				AddInvItem(invItem.serialKey, num);
			}
		}
		else if( itemInfo.HasProperty(GameEnums.eItemExpiration) )
		{//만료기간이 있는 아이템일 경우
			invItem						=	AddItemExpiration(invItem, id, lv, num, expiration);
		}
		else
		{
			// Any other item gets a new entry with its own serial key on every call, even if the
			// same ID is already held.
			invItem						=	NewInvItem(id, 0, num, 0);
		}
		return invItem;
	}

    /// <summary>
    /// 소프트 화폐를 지정한 금액 만큼 추가합니다.
    /// </summary>
    /// <param name="amt"></param>
    /// <returns></returns>
	public bool AddSoftCurrency(long amt)
	{
		if(0L >= amt)
		{
			return false;
		}
		SetSoftCurrency(this.softCurrency + amt);
		return true;
	}

    /// <summary>
    /// 하드 화폐를 지정한 금액 만큼 추가합니다.
    /// </summary>
    /// <param name="amt"></param>
    /// <returns></returns>
	public bool AddHardCurrency(int amt)
	{
		if(0 >= amt)
		{
			return false;
		}
		SetHardCurrency(this.hardCurrency + amt);
		return true;
	}

    /// <summary>
    /// 소프트 화폐를 지정한 금액 만큼 차감합니다.
    /// 차감 후 금액이 음수라면 차감하지 않고 false 를 반환합니다.
    /// </summary>
    /// <param name="amt"></param>
    /// <returns></returns>
	public bool SubSoftCurrency(long amt)
	{
		if(0L >= amt)
		{
			return false;
		}
		if(amt > this.softCurrency)
		{
			return false;
		}
		SetSoftCurrency(this.softCurrency - amt);
		return true;
	}

    /// <summary>
    /// 하드 화폐를 지정한 금액 만큼 차감합니다.
    /// 차감 후 금액이 음수라면 차감하지 않고 false 를 반환합니다.
    /// </summary>
    /// <param name="amt"></param>
    /// <returns></returns>
	public bool SubHardCurrency(int amt)
	{
		if(0 >= amt)
		{
			return false;
		}
		if(amt > this.hardCurrency)
		{
			return false;
		}
		SetHardCurrency(this.hardCurrency - amt);
		return true;
	}

	/// <summary>
	/// 지정된 무기 업그레이드 비용만큼 지불 수단의 화폐를 차감하고 인벤토리 슬롯에 있는 무기의 lv 값을 1 증가합니다.
	/// 화폐의 잔량이 부족하다면 차감 및 Lv 데이터를 변경하지 않습니다.
	/// </summary>
	/// <returns></returns>
	public bool UpgradeWeapon(int weaponID)
	{
		WeaponRangeData itemInfo	=	Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>(weaponID);

		if(null == itemInfo)
		{
			return false;
		}

		IReadOnlyInvItem invItem		=	FindInvItemByID(weaponID);
		if(null == invItem)
		{
			return false;
		}
		WeaponLv weaponLv			=	Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv(invItem.itemID, invItem.level);
		if(null == weaponLv)
		{
			return false;
		}
		if( GameEnums.eSoftCurrency == weaponLv.paymentType )
		{
			if( true == SubSoftCurrency(weaponLv.upgradePrice))
			{
				SetInvItemLv(invItem.serialKey, invItem.level + 1);
				return true;
			}
		}
		else if( GameEnums.eHardCurrency == weaponLv.paymentType )
		{
			if(true == SubHardCurrency(weaponLv.upgradePrice))
			{
				SetInvItemLv(invItem.serialKey, invItem.level + 1);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 가지고 있는 인벤토리를 확인하여 만료시간이 지정되어 있으면서 유닉스 타임이 지났는지 검사하고,
	/// 만료된 아이템이라면 차감 혹은 제거한 후
	/// 전역적으로 참조될 수 있는 onExpirationItem 이벤트를 호출합니다.
	/// </summary>
	public void TryRemoveExpirationItems()
	{
		// Expired serial keys are gathered first. SubInvItem can remove entries from _invs, which
		// would shift indices if done inside this loop.
		List<string> expirationItems	=	null;
		for(int i = 0; i < this._invs.Count; ++i)
		{
			InvItem eachInv				=	this._invs[i];
			// An expiration of 0 or less means the item never expires.
			if(0L >= eachInv.expiration)
			{//인벤토리 슬롯에 만료유닉스타임(euts)이 명시되어 있지 않다면 분석에서 제외함
				continue;
			}
			if(eachInv.expiration > GHelper.GetUnixTimestampWithUTC())
			{//인벤토리 슬롯의 만료유닉스타임(euts)이 아직 지나지 않았다면 분석에서 제외함.
				continue;
			}
			if( null == expirationItems )
			{
				expirationItems			=	new List<string>();
			}
			expirationItems.Add(eachInv.serialKey);
		}

		if( null != expirationItems )
		{
            for (int i = 0; i < expirationItems.Count; ++i)
            {
                // The event fires before the unit is removed, so a listener can still find the
                // item by its serial key.
                OnExpirationItem(expirationItems[i]);
                SubInvItem(expirationItems[i], 1);
            }
		}
	}


	/// <summary>
	/// 리뷰가 있다라는 표시를 하고 거부 횟수를 초기화합니다.
	/// </summary>
	/// <returns></returns>
	public void HaveRatedThisGame()
	{
		// int.MinValue is the "already rated" marker checked in FromDictionary. Later denials add
		// to this large negative number, so the count stays far below the threshold of 2.
		this._rateItDeniedCount				=	int.MinValue;
		SecurityPlayerPrefs.SetInt("RateItDeniedCount", this._rateItDeniedCount);
		SecurityPlayerPrefs.Save();
	}


	/// <summary>
	/// 리뷰를 지정한 숫자만큼 거부합니다.
	/// </summary>
	/// <param name="deniedAmt"></param>
	public void DeniedRateThisGame(int deniedAmt)
	{
		this._rateItDeniedCount				+=	deniedAmt;
		SecurityPlayerPrefs.SetInt("RateItDeniedCount", this._rateItDeniedCount);
		SecurityPlayerPrefs.Save();
	}


	/// <summary>
	/// 주어진 업적 식별자로 AchieverData 를 가져옵니다.
	/// </summary>
	/// <param name="achieverID"></param>
	/// <returns></returns>
	public AchieverData GetAchieverData(string achieverID)
	{
		AchieverData achieverData			=	null;
		this._achievers.TryGetValue(achieverID, out achieverData);
		return achieverData;
	}


	/// <summary>
	/// 주어진 업적 식별자로 AchieverData 를 가져오는데 실패할 경우 값을 생성후 인자값으로 전달된 값으로 업적을 갱신합니다.
	/// SaveAchievement() 가 호출 됩니다.
	/// </summary>
	/// <param name="achieverID"></param>
	/// <returns></returns>
	public AchieverData SetAchieverData(string achieverID, long currentValue)
	{
		AchieverData achieverData			=	GetAchieverData(achieverID);
		if(null == achieverData)
		{
			achieverData					=	new AchieverData();
			achieverData.achieverID			=	achieverID;
			achieverData.dataState			=	(int)AchieverDataState.eRun;
			this._achievers.Add(achieverID, achieverData);
		}
		// The value is assigned, not added. A newly created record starts in the running state.
		achieverData.curValue				=	currentValue;
		SaveAchievement();
		return achieverData;
	}
	


	/// <summary>
	/// _achievers 를 json 포맷으로 변환해 보관합니다.
	/// </summary>
	void SaveAchievement()
	{
		string achieversJson				=	fastJSON.JSON.ToJSON(this._achievers);
		if(!string.IsNullOrEmpty(achieversJson))
		{
			SecurityPlayerPrefs.SetString("Achievement", achieversJson);
			SecurityPlayerPrefs.Save();
		}
	}


	/// <summary>
	/// 주어진 업적 식별자로 AchieverData 를 가져와 값을 증가시켜 저장하고 업데이트 된 AchieverData를 반환합니다.
	/// </summary>
	/// <param name="achieverID"></param>
	/// <returns></returns>
	public AchieverData IncrementAchievement(string achieverID, long incrementAmt)
	{
		AchieverData achieverData			=	GetAchieverData(achieverID);
		if(null != achieverData)
		{
			// Unknown achievement IDs are not created here; null is returned instead.
			achieverData.curValue			+=	incrementAmt;
			SaveAchievement();
		}
		return achieverData;
	}



	/// <summary>
	/// 완료한 업적 상태로 갱신 합니다. 
	/// </summary>
	/// <param name="achieverID"></param>
	public void CompleteAchievement(string achieverID)
	{
		AchieverData data					=	GetAchieverData(achieverID);
		if(null != data)
		{
			// States are bit flags; completing keeps any bits already set.
			data.dataState					|=	(int)AchieverDataState.eComp;
			SaveAchievement();
		}
	}

	/// <summary>
	/// 마무리한 업적 상태로 갱신 합니다.
	/// </summary>
	/// <param name="achieverID"></param>
	public void FinishAchievement(string achieverID)
	{
		AchieverData data					=	GetAchieverData(achieverID);
		if(null != data)
		{
			data.dataState					|=	(int)AchieverDataState.eDone;
			SaveAchievement();
		}
	}

    /// <summary>
	/// 게임플레이 시간을 갱신합니다.
	/// 캐쉬된 시간에서 경과된 시간을 게임플레이 시간에 더합니다. 
	/// 갱신된 게임플레이 시간의 값을 캐슁합니다.
	/// </summary>
	public void SavePlayedTime()
	{
		// Time is truncated to whole seconds. The cached start is 0, so the first call counts
		// everything since the app started.
		long currentTime			=	Convert.ToInt64(Time.realtimeSinceStartup);
		long elipsedTime			=	currentTime - _cachedAppRunningTime;
		// The cache is updated before adding, so each span of time is counted only once across
		// calls.
		this._cachedAppRunningTime	=	currentTime;
		this._playedTime			+=	elipsedTime;
		SecurityPlayerPrefs.SetLong("PlayedTime", this._playedTime);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 마지막으로 저장된 시간을 갱신합니다.
	/// </summary>
	/// <param name="thatLastSyncTime"></param>
	public void SetLastSyncTime(long thatLastSyncTime)
	{
		this._lastSyncTime			=	thatLastSyncTime;
		SecurityPlayerPrefs.SetLong("LastSyncTime", this._lastSyncTime);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 클라우드 소유자 아이디를 갱신합니다.
	/// </summary>
	/// <param name="thatCloudOwnerID"></param>
	public void SetCloudOwnerID(string thatCloudOwnerID)
	{
		this._cloudOwnerID			=	thatCloudOwnerID;
		SecurityPlayerPrefs.SetString("CloudOwnerID", this._cloudOwnerID);
		SecurityPlayerPrefs.Save();
	}

	/// <summary>
	/// 사용자 아이디 중에서 짧은 단위의 아이디를 반환합니다.
	/// </summary>
	/// <returns></returns>
	public string GetShortUserID()
	{
		// The short ID is the 12 characters after the last '-', in upper case. For an ID with no
		// '-', the substring starts at index 0. Substring throws if fewer than 12 characters
		// follow.
		return this.userID.Substring(this.userID.LastIndexOf('-') + 1, 12).ToUpper();
	}


	/// <summary>
	/// 튜토리얼의 시도 횟수를 증가시켜 테이블에 기록하고 저장합니다.
	/// </summary>
	/// <param name="tutorialID"></param>
	public void TryTutorial(int tutorialID)
	{
		int count			=	0;
		if( false == this._clearTutorials.TryGetValue(tutorialID, out count) )
		{
			this._clearTutorials.Add(tutorialID, 0);
		}
		// The stored count is the number of attempts, so a tutorial that has been tried reads 1 or
		// more.
		this._clearTutorials[tutorialID]++;

		string clearTutorialJson								=	fastJSON.JSON.ToJSON(this._clearTutorials);
		if(!string.IsNullOrEmpty(clearTutorialJson))
		{
			SecurityPlayerPrefs.SetString("ClearTutorials", clearTutorialJson);
			SecurityPlayerPrefs.Save();
		}
	}


	/// <summary>
	/// 해당 튜토리얼을 시도한 횟수를 검사한다.
	/// 실패한다면 (-1) 을 반환하고, 성공한다면 count 는 항상 최소 1 이상이다.
	/// </summary>
	/// <param name="tutorialID"></param>
	/// <returns></returns>
	public int CountTutorial(int tutorialID)
	{
		int count			=	-1;
		if(!this._clearTutorials.TryGetValue(tutorialID, out count))
		{
			return -1;
		}
		return count;
	}
}
