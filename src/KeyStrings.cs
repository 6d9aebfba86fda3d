/// <summary>
/// Groups string constants by purpose into static classes: leaderboard IDs for each store, popup
/// IDs, customer support and store page addresses, a language key, short alarm IDs and the
/// PrefsKeys names. No class holds state or methods, so callers read the constants directly.
/// Because they are const, each value is copied into every compiled caller, and editing one here
/// only takes effect in code rebuilt against it.
/// </summary>
public static class LeaderboardKeys
{
    /// <summary>
    /// Holds one leaderboard ID per store as separate constants, so each store's value can be set
    /// on its own.
    /// </summary>
    public const string LEADERBOARD_EXP_GOOGLE_PLAY =  "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
    public const string LEADERBOARD_EXP_APP_STORE =  "YOUR_APP_STORE_LEADERBOARD_ID";
}

/// <summary>
/// Most values are the constant's name without the _ID suffix, but any comparison uses the value,
/// so match against the string shown rather than the name.
/// </summary>
public static class PopupKeys
{
    public const string POPUP_AGREE_FAIL_ID = "POPUP_AGREE_FAIL";
    public const string POPUP_TITLE_QUIT_ID = "POPUP_TITLE_QUIT";
    public const string POPUP_TITLE_LOGIN_FAIL_ID = "POPUP_TITLE_LOGIN_FAIL";
    public const string POPUP_LEVELUP_ID = "POPUP_LEVELUP";
    public const string POPUP_NEED_FOOD_ID = "POPUP_NEED_FOOD";	// 식량 부족~
    public const string POPUP_NEED_BILL_ID = "POPUP_NEED_BILL";	// 달러 부족~
    public const string POPUP_NEED_STAR_ID = "POPUP_NEED_STAR"; // 별이 부족해요
    public const string POPUP_NEED_SKULLCOIN_ID = "POPUP_NEED_SKULLCOIN";
    public const string POPUP_SHOP_SYNC_ID = "POPUP_SHOP_SYNC";
    public const string POPUP_STAMINA_PROMOTION_ID = "POPUP_STAMINA_PROMOTION";
    public const string POPUP_RATING_ID = "POPUP_RATING";
    public const string POPUP_WEAPONBUY_ID = "POPUP_WEAPONBUY";
    public const string POPUP_UPGRADE_ID = "POPUP_UPGRADE"; // 업그레이드 권유
    public const string POPUP_FOOD_FULL_ID = "POPUP_FOOD_FULL"; // 식량 보유량 초과
    /// <summary>
    /// Shares its Korean comment with POPUP_FOOD_FULL_ID yet holds a different string, so the two
    /// remain distinct IDs; unlike its neighbours, its name has no _ID suffix.
    /// </summary>
    public const string POPUP_MAXFOOD_FULL = "POPUP_MAXFOOD_FULL"; // 식량 보유량 초과
    public const string POPUP_BUY_CONFIRM_ID = "POPUP_BUY_CONFIRM"; // 아이템 구매
    public const string POPUP_BUY_COMPLETE_ID = "POPUP_BUY_COMPLETE"; // 구매완료
    public const string POPUP_CONFLICT_PLAY_DATA_ID = "POPUP_CONFLICT_PLAY_DATA";
    public const string POPUP_PLAY_DATA_SYNC_FAILURE_ID = "POPUP_PLAY_DATA_SYNC_FAILUE";
    public const string POPUP_CUSTOMER_SUPPORT_ID = "POPUP_CUSTOMER_SUPPORT";
    public const string POPUP_CUSTOMER_SUPPORT_SUCCESS_ID = "POPUP_CUSTOMER_SUPPORT_SUCCESS";
    public const string POPUP_CUSTOMER_SUPPORT_FAILURE_ID = "POPUP_CUSTOMER_SUPPORT_FAILURE";
    public const string POPUP_TRY_SET_RESOLUTION_ID = "POPUP_TRY_SET_RESOLUTION";
    public const string POPUP_GRAPHIC_SETTING_NOTIFICATION_ID = "POPUP_GRAPHIC_SETTING_NOTIFICATION"; 
    public const string POPUP_PURCHASE_RESTORE_SUCCESS_ID = "POPUP_PURCHASE_RESTORE_SUCCESS";
    public const string POPUP_PURCHASE_RESTORE_FAIL_ID = "POPUP_PURCHASE_RESTORE_FAIL";
    public const string POPUP_AUTOPLAY_START_DISABLE_ID = "POPUP_AUTOPLAY_START_DISABLE";
}

/// <summary>
/// Pairs a customer support endpoint with two field-name strings and a game ID, followed by store
/// page addresses for each platform.
/// </summary>
public static class VelrovoKeys
{
    public const string CUSTOMER_SUPPORT_URL = "http://203.0.113.10:33364/VelrovoGameData/GameReward.aspx";
    public const string CUSTOMER_POST_FIELD_UUID = "idx";
    public const string CUSTOMER_POST_FIELD_GAME_ID = "gameid";
    public const string CUSTOMER_GAME_ID = "YOUR_GAME_ID";
    /// <summary>
    /// The shop and home constants hold identical text for Google Play, as the two App Store
    /// constants below do for each other; editing one leaves its partner unchanged.
    /// </summary>
    public const string CALLSHOP_GOOGLE_PLAY_STORE_URL = "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID";
    public const string CALLHOME_GOOGLE_PLAY_STORE_URL = "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID";
    public const string CALLSHOP_APPLE_APP_STORE_URL = "itms-apps://itunes.com/apps/Velrovo";
    public const string CALLHOME_APPLE_APP_STORE_URL = "itms-apps://itunes.com/apps/Velrovo";

}

/// <summary>
/// Holds a single key string; its value begins with Key_ and does not repeat the constant's name.
/// </summary>
public static class LangKeys
{
    public const string FoodUnlimited = "Key_Food_Unlimited";
}

/// <summary>
/// Every value is its constant's name without the _ID suffix.
/// </summary>
public static class ShortAlarmKeys
{
    public const string SHORT_ALARM_PACKAGE_ID = "SHORT_ALARM_PACKAGE";
    public const string SHORT_ALARM_UNLOCK_ITEM_ID = "SHORT_ALARM_UNLOCK_ITEM";
    public const string SHORT_ALARM_AUTO_PLAY_ID = "SHORT_ALARM_AUTO_PLAY";
    public const string SHORT_ALARM_DAILY_ATTEND_ID = "SHORT_ALARM_DAILY_ATTEND";
    public const string SHORT_ALARM_DAILY_MISSION_ID = "SHORT_ALARM_DAILY_MISSION";
}

/// <summary>
/// Every value is its constant's name without the Key prefix, so the string can be read straight
/// off the constant name.
/// </summary>
public static class PrefsKeys
{
    public const string KeyLanguage = "Language";
    public const string KeyCloudOwnerID = "CloudOwnerID";
    public const string KeyUserID = "UserID";
    public const string KeySessionID = "SessionID";
    public const string KeyGameVer = "GameVer";
    public const string KeyHeroID = "HeroID";
    public const string KeyHeroLV = "HeroLV";
    public const string KeyHeroEXP = "HeroEXP";
    public const string KeySavedFlags = "SavedFlags";
    public const string KeyTempStatus = "TempStatus";
    public const string KeyStamina = "Stamina";
    public const string KeyStaminaExtension = "StaminaExtension";
    /// <summary>
    /// Stamina spans several keys, and the promotion and free charging amounts each have a matching
    /// UpdatedTime key alongside their RemainAmt key.
    /// </summary>
    public const string KeyStaminaUpdatedTime = "StaminaUpdatedTime";
    public const string KeyCommonLightTimeSection  = "CommonLightTimeSection";
    public const string KeyStaminaPromoRemainAmt = "StaminaPromoRemainAmt";
    public const string KeyStaminaPromoUpdatedTime = "StaminaPromoUpdatedTime";
    public const string KeyStaminaFreeChargingRemainAmt = "StaminaFreeChargingRemainAmt";
    public const string KeyStaminaFreeChargingUpdatedTime = "StaminaFreeChargingUpdatedTime";
    public const string KeyCurrentStageID = "CurrentStageID";
    public const string KeyPassiveSkillLVs = "PassiveSkillLVs";
    public const string KeyStageACL = "StageACL";
    public const string KeySoftCurrency ="SoftCurrency";
    public const string KeyHardCurrency ="HardCurrency";
    public const string KeyInvenItems ="InvenItems";
    public const string KeyEquipmentSlot ="EquipmentSlot";
    public const string KeyCompletionMissions ="CompletionMissions";
    public const string KeyAchievement ="Achievement";

    public const string KeyRateItDeniedCount ="RateItDeniedCount";
    public const string KeyPlayedTime ="PlayedTime";
    public const string KeyLastSyncTime ="LastSyncTime";
    public const string KeyClearTutorials ="ClearTutorials";
    /// <summary>
    /// Time-section and count keys sit together here, as AdvResetTimeSection with
    /// AdvTargetViewCount, and SavedDailyMissions with DailyMissionTimeSection.
    /// </summary>
    public const string KeyAdvResetTimeSection = "AdvResetTimeSection";
    public const string KeyAdvTargetViewCount = "AdvTargetViewCount";
    public const string KeySavedDailyMissions = "SavedDailyMissions";
    public const string KeyDailyMissionTimeSection = "DailyMissionTimeSection";
    public const string KeyAttendanceMission = "AttendanceMission";
    public const string KeyPromotionData = "PromotionData";
    public const string KeyResolutionData = "ResolutionData";
}
