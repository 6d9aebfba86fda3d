/// <summary>
/// One enum holds every group. Each group sits strictly between its Begin and End members, so a
/// value v belongs to a group when Begin &lt; v &lt; End. Values are implicit and sequential, so
/// adding or removing any member shifts every later value, and any stored int of a later member
/// would then mean something else.
/// </summary>
public enum GameEnums
{
	/// <summary>
	/// eUnkown is -1 so that eNone lands on 0 and the rest count up from 1.
	/// </summary>
	eUnkown = -1,
	eNone,
	eDataDummy, 
//! Game Value
//! 게임 값 Enums
	eGameScore, 

//! Currency Types
//! 재화 Enums
	eCurrencyBegin,
		eSoftCurrency,
		eHardCurrency,
		eRealCurrency,
		eRewardADCurrency,
		eChargingTimeCurrency,
	eCurrencyEnd,
//! Weapon Types
//! 무기 Enums
	eGunBegin,
		/// <summary>
		/// The five gun kinds run in this order, and every part range below repeats it. So eGunSR -
		/// eGunBegin and ePartsChamberSR - ePartsChamberBegin are both 5.
		/// </summary>
		eGunPistol, // 권총
		eGunSMG, // 기관단총 
		eGunSG, // 샷건 
		eGunAR, // 돌격 소총
		eGunSR, // 저격용 소총 
	eGunEnd,

//! Meele Types
//! 근거리 Enums	
	eMeleeBegin,
		eMeleeKick,
	eMeleeEnd,

//! Throw Types
//! 투척 Enums
	eThrowBegin,
		eThrowBaseGrenade, // 투척아이템
	eThrowEnd,

//! Item Types
//! 아이템 Enums
	eInvSlotBegin,
		eSlotRangePrimary, // 장거리무기-주화기 슬롯
		eSlotRangeSecondary, // 장거리무기-보조화기 슬롯
		eSlotMeleePrimary, // 근접무기-발슬롯
		eSlotThrow, // 투척류 슬롯
	eInvSlotEnd,
	
//! Penetration Types
//! 관통 Enums
	ePenetrationOptBegin,
		ePenetrationEach,
		ePenetrationEvery,
	ePenetrationOptEnd,	

//! Zombie Types
//! 좀비 Enums
	eZombieBegin,
		eZombieWalker,
		eZombieOfficer,
		eZombieHunter,
		eZombieCrawler,
		eZombieCharger,
		eZombieBoomer,
		eZombieBiter,
		eZombieRobber,
		eZombieRunner,
		eZombieDoctor,
		eZombieDancer,
		eZombieThrower,
		eZombieTanker,
		eZombieEscaper,
		eZombieChargerBoss,
		eZombieThrowerBoss,
		/// <summary>
		/// eZombieAny lies inside the zombie range, so a range test counts it as a zombie kind.
		/// </summary>
		eZombieAny,
	eZombieEnd,	

//! Barrier Types
//! 장벽 Enums
	eBarrierBegin,
		eBarrierSpike,
		eBoomerHead, // 부머머리 -> 던지는 승패오브젝트
		eThrowerProjectile, // 쿨러 투사체 -> 부딪히면 승패오브젝트
	eBarrierEnd,

//! Drop Types
//! 드랍 Enums		
	eDropBegin,
		eDropHealth,
		eDropDamageUp,
		eDropMagazineRate,
	eDropEnd,

//! Boost Types
//! 부스트 Enums
	eBoostBegin,
		eBoostExHP,
		eBoostExMagazine,
		eBoostExGear,
		/// <summary>
		/// eBoostAny likewise passes the boost range test.
		/// </summary>
		eBoostAny,
	eBoostEnd,

//! Stamina Types
//! 스태미나 Enums
	eStaminaBegin,
		eStaminaRF,  // Restore Full Stamina, 프로모션 만땅 스태미너 획득 수 [100%]
		eStaminaEX,  // 프로모션 스태미너 획득 수 [25%->50%->75%]
		eStaminaUL,  // 프로모션 무제한 소모 [2H, 4H, day1, day3, week1]
	eStaminaEnd,

//! Buff Reward Types
//! 보상 버프 Enums
	eBuffRewardBegin,
		eBuffReward50,		// 보상 수 50%
		eBuffReward100,		// 보상 수 100%
	eBuffRewardEnd,

//! Ability Item Types
//! 능력사용 아이템 Enums
	eAbilUseItemBegin,  // Ability Use Item,
		eAbilUseItemHealth,				// 체력	
		eAbilUseItemDamageUp,			// 공격력	
		eAbilUseItemMagazineRate,		// 탄창 회전율	
		eAbilUseItemExHealth,			// 체력+	
		eAbilUseItemExMagzine,			// 탄창 수량+
		eAbilUseItemExGrear,			// 기어 완전 돌림 
	eAbilUseItemEnd,

//! PromotionPack Types
//! 프로모션 팩 Enums
	ePromotionPackBegin,
		ePromotionMainPack,			// 패키지에 표시되는 팩
		ePromotionIAPHouseAdPack,	// 자사광고 팩 
	ePromotionPackEnd,

//! Limited Expiration
//! 기간 제한성 아이템 Enums
	eItemExpiration,  // Item Expiration

//! Parts Types
//! 파츠 Enums
	ePartsBegin,
		/// <summary>
		/// Part groups nest: each has its own Begin/End inside ePartsBegin..ePartsEnd. So the inner
		/// Begin and End values also pass the outer range test.
		/// </summary>
		ePartsChamberBegin,
			ePartsChamberPistol,
			ePartsChamberSMG,
			ePartsChamberSG,
			ePartsChamberAR,
			ePartsChamberSR,
		ePartsChamberEnd,
		
		ePartsMagazineBegin,
			ePartsMagazinePistol,
			ePartsMagazineSMG,
			ePartsMagazineSG,
			ePartsMagazineAR,
			ePartsMagazineSR,
		ePartsMagazineEnd,
		
		ePartsBarrelBegin,
			ePartsBarrelPistol,
			ePartsBarrelSMG,
			ePartsBarrelSG,
			ePartsBarrelAR,
			ePartsBarrelSR,
		ePartsBarrelEnd,
		
		ePartsTriggerBegin,
			ePartsTriggerPistol,
			ePartsTriggerSMG,
			ePartsTriggerSG,
			ePartsTriggerAR,
			ePartsTriggerSR,
		ePartsTriggerEnd,

		ePartsAmmunitionBegin,
			ePartsAmmunitionPistol,
			ePartsAmmunitionSMG,
			ePartsAmmunitionSG,
			ePartsAmmunitionAR,
			ePartsAmmunitionSR,
		ePartsAmmunitionEnd,
	ePartsEnd,

//! ShopTypes	
	eShopBegin,
		eShopSoftCurrency,
		eShopHardCurrency,
		eShopStamina,
		eShopBoost,
		eShopSupplybox,
		eShopWeapon,
		eShopBuff,
		eShopRecommend,
		eShopHidden,
		eShopEtc,
	eShopEnd,

//! Control Types
//! 인풋버튼 타입 Enums
	eControlBegin,
		eControlKick,
		eControlJump,
		eControlFire,
		eControlSwap,
		eControlReload,
		eControlThrow,
		eControlRevive,
	eControlEnd,

//! Damage Owner Types
//! 적 무기 타입 Enums
	eDamageOwnerBegin,
		eDamageOwnerKick, // 발차기
		eDamageOwnerBike, // 오토바이
		eDamageOwnerBoomerHead, // 부머 머리던지기
		eDamageOwnerBoomerExplosion, // 부머 폭발
		eDamageOwnerBullet, // 총알
		eDamageOwnerZombie, // 좀비 근접공격
		eDamageOwnerSuicide, // 자살 (수류탄)
		eDamageOwnerSpike, // 보스 컷씬 스파이크
		eDamageOwnerGrenade, // 수류탄
		eKillByAny, // Miscellaneous 기타 (중복으로 발생 가능하여 마지막 소유자 좀비를 체크)
	eDamageOwnerEnd,

//! Clear Types
//! 스테이지 클리어 타입 Enums
	eClearTypeBegin,
		eClearBreak,			// Blue Gate
		eClearEscape,			// Purple Gate
		eClearRescue,			// Red Gate
		eClearHunt,				// Green Gate
		eClearDefence,			// Orange Gate
		eClearSurvive,			// Yellow Gate
		eClearSearch,			// Light Green Gate
		eClearChase,			// Sky Gate
		eClearBonus,			// Stage Bonus
	eClearTypeEnd,

//! Mission Types
//! 미션 Enums
	eMissionTypeBegin,
		eMissionControl,				// 조종
		eMissionKillZombie,				// 좀비 타겟 숫자
		eMissionKickZombie,				// 차기 공격
		eMissionUse,					// 아이템 사용
		eMissionClearTime,				// 클리어 기록
		eMissionDamage,					// 총 피격%

//! DailyMission Types
//! 일일 미션 Enums
		eMissionDummy,

		/// <summary>
		/// eMissionDummy, just above, splits plain mission types from the daily ones within the
		/// same range. Daily types all come after it.
		/// </summary>
		eMissionDailyKillZombie,		// 요일별 좀비 처치 수
		eMissionDailyClearStage,		// 요일별 스테이지 클리어
		eMissionDailyCollectSoftCurrency,	// 요일별 소프트 화폐 획득
		eMissionDailyUseBoost,			// 요일별 부스터 사용	
		eMissionDailyUpgradeWeapon,		// 요일별 무기 업그레이드
		eMissionDailyUpgradeBoost,		// 요일별 부스터 강화	
		eMissionDailyUpgradeDropItem,	// 요일별 드랍템 강화
		eMissionDailyComplete,

	eMissionTypeEnd,

//! Mission Receive Types
//! 미션 수령 Enums
	eMissionRecvTypeBegin,
		eMissionRecvControl,				// 조종
		eMissionRecvKillZombie,				// 좀비 타겟 숫자
		eMissionRecvKickZombie,				// 차기 공격
		eMissionRecvUse,					// 아이템 사용
		eMissionRecvClearStage,				// 클리어 스테이지
		eMissionRecvDamage,						// 총 피격%
		eMissionRecvChangedSoftCurrency,	// 소프트 화폐 변경
		eMissionRecvUpgrade,				// 업그레이드
		eMissionRecvCompleteDailyMission,
		eMissionRecvDummy,
	eMissionRecvTypeEnd,

//! Mission Daily Reward Types
//! 일일 미션 보상 Enums
	eMDRBegin,
		eMDRSoftCurrency,
		eMDRHardCurrency,
		eMDRBoostItem,	
		eMDRStamina,
	eMDREnd,

//! Action Types
//! 조종 동작 Enums
	eActionBegin,
		eActionCameraDamage,			// 카메라 피격 모션 -> 플레이어가 바라보는 방향 유동적
		eActionCameraBoomerAttaked, 	// 부머 공격 모션 -> 부머 몸통 거리 비례 흔들림 (바닥에선 살살 나머진 LayerAttackedY 값으로)
	eActionEnd,

//! Achievement Types
//! 업적 Enums
	eAchievemBegin,
		eAchieverKilledZombie,				// 좀비 처치 수
		eAchieverClearedEpisode,			// 클리어 한 이피소드 수
		eAchieverAquiredStar,				// 획득 한 별 수	
		eAchieverGunCollector,				// 얻은 총기 수
		eAchieverGunCateCollector,			// 모두 얻은 총기 종류
		eAchieverUsed,						// 사용횟수
		eAchieverMoneyCollector,			// 버틴 재화의 수
		eAchieverBoughtProductItem,			// 구입한 부스터
		eAchieverCharacterLevel,			// 캐릭터 레벨
	eAchievemEnd,

//! Tutorial Type
//! 튜토리얼 Enums
	eTutorTypeBegin,
		eTutorMoveRight,		// 우측 이동 -	플레이와 같이 사용
		eTutorFire,				// 총기 발사
		eTutorKick,				// 좀비 킥하기
		eTutorKickCharger,		// 차져 좀비 킥하기 - 킥 튜토리얼과 같이 사용
		eTutorReload,			// 재장전 하기
		eTutorThrow,			// 수류탄 던지기
		eTutorSwapGun,			// 총기 교체
	eTutorTypeEnd,

//! ETC Types
//! 기타 Enums
	eETCTypeBegin,
		eTargetStage,			// 특정 스테이지 지정
		eAnyStage,				// 모든 스테이지 -> 보통 퍼즈나 완료 스테이지 에서 사용
	eETCTypeEnd
}

public enum HeroBuffTypes
{
	eNone,
	ePowerSkull,
	eExHP,
	eGear,
	eExMagazine,
	eBike,
	eInvincibleForRevival,
	eInvincibleForEnding,
	eInvincibleForGrenade
}

public enum HeroSkill
{
	eHeroSkillNone,
	eHeroSkillJump,
	eHeroSkillKick,
	eHeroSkillShot,
	eHeroSkillReload,
	eHeroSkillSwap,
	eHeroSkillGrenade,
	eHeroSkillDashLeft,
	eHeroSkillDashRight,
	eHeroSkillGrappleRelease
}

/// <summary>
/// Each value is a single bit, so states combine with |. For example, Jump | Fire = 12; test a
/// state with &amp; and a nonzero check. eHeroStatusNone is 0, so &amp; with it is always 0. There
/// is no [Flags] attribute, so ToString on a combined value prints the number.
/// </summary>
public enum HeroStatus
{
	eHeroStatusNone = 0,
	eHeroStatusStand = 1,
	eHeroStatusMove = 2,
	eHeroStatusJump = 4,
	eHeroStatusFire = 8,
	eHeroStatusKick = 16,
	eHeroStatusDash = 32,
	eHeroStatusThrow = 64,
	eHeroStatusBeGrapple = 128,
	eHeroStatusRiding = 256,
	eHeroStatusDamage = 512,
	eHeroStatusDeath = 1024
}

public enum IOSPiCloudStatus
{
	eOCloudNone,
	eOCloudSupported,
	eOCloudNotSupported
}

public enum MissionStatus
{
	eNone,
	eComplete,
	ePaid
}

public enum ProjectileStep
{
	eProjectileHit,
	eProjectileKickable,
	eProjectileKicked,
	eProjectileAttacked
}

/// <summary>
/// These are bit flags, so one result can hold several at once: Play | Success | Paid = 21.
/// </summary>
public enum ResultFlags
{
	eResultFlagNone = 0,
	eResultFlagPlay = 1,
	eResultFlagHas = 2,
	eResultFlagSuccess = 4,
	eResultFlagFailure = 8,
	eResultFlagPaid = 16,
	eResultFlagViewed = 32,
	eResultFlagHasAD = 64
}

/// <summary>
/// Bit flags; Ready, Active and Done are separate bits.
/// </summary>
public enum SCFlags
{
	eSCNone = 0,
	eSCReady = 1,
	eSCActive = 2,
	eSCDone = 4
}

/// <summary>
/// Bit flags. eSavedFlagHaveToRateIt is bit 15 (32768), which leaves bits 6 to 14 free for new
/// settings.
/// </summary>
public enum SavedFlags
{
	eSavedFlagNone = 0,
	eSavedFlagPush = 1,
	eSavedFlagSound = 2,
	eSavedFlagBGM = 4,
	eSavedFlagManualLogin = 8,
	eSavedFlagAgreedPerson = 16,
	eSavedFlagAgreedUse = 32,
	eSavedFlagHaveToRateIt = 32768
}

public enum SceneLoadMode
{
	eSceneNone,
	eSceneLogo,
	eSceneTitle,
	eSceneMain,
	eScenePlay,
	eSceneExit
}

public enum StageState
{
	eNone,
	eFail,
	eSuccess
}

/// <summary>
/// Bit flags; values must stay powers of two so they combine.
/// </summary>
public enum TempStatus
{
	eTempNone = 0,
	eTempHasAlarmDaily = 1,
	eTempHasAlarmPromotionPack = 2,
	eTempOpenedResolutionPopup = 4
}

public enum TutorStatus
{
	eTutorNone,
	eTutorTraining,
	eTutorFinish
}

/// <summary>
/// eVKCount must stay last. Its value, 10, is the number of codes before it with eVKNone included,
/// so it can size per-key arrays.
/// </summary>
public enum VKCode
{
	eVKNone,
	eVKLeft,
	eVKRight,
	eVKShot,
	eVKKick,
	eVKJump,
	eVKReload,
	eVKGrenade,
	eVKSwap,
	eVKGrappleRelease,
	eVKCount
}

/// <summary>
/// Down, Pressed and Up are separate bits, so they can be combined.
/// </summary>
public enum VKState
{
	eKeyStateNone = 0,
	eKeyStateDown = 1,
	eKeyStatePressed = 2,
	eKeyStateUp = 4
}

public enum WakeUpTags
{
	eWakeUpNormal,
	eWakeUpEnter,
	eWakeUpExit
}

/// <summary>
/// After eZombieDoctor the order differs from the GameEnums zombie range, and there is no Any
/// member. So mapping by offset from eZombieBegin only matches eZombieWalker through eZombieDoctor.
/// </summary>
public enum ZombieEnums
{
	eZombieNone,
	eZombieWalker,
	eZombieOfficer,
	eZombieHunter,
	eZombieCrawler,
	eZombieCharger,
	eZombieBoomer,
	eZombieBiter,
	eZombieRobber,
	eZombieRunner,
	eZombieDoctor,
	eZombieThrower,
	eZombieTanker,
	eZombieChargerBoss,
	eZombieThrowerBoss,
	eZombieEscaper,
	eZombieDancer
}
