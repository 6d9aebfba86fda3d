/*
 * Records one stage run and turns it into rewards, stage progress and analytics events.
 * BeginToCollectRecord resets the per-run state, and during play EarnSoftCurrency,
 * CountKilledZombie, CountControl and AddBuffRewardItem add to it. GoToResult closes the run: it
 * OR-s result flags into eResultFlag, and each later step reads those flags to decide whether it
 * runs. SettingResult computes bonuses, PayResult pays at most once, then missions are rewarded,
 * the next stage is unlocked, counters reset and the main scene loads. Retry and revival counts
 * last across runs of a stage until GoToResult clears them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResultMgr : MonoBehaviour
{
    // Data
    public ResultFlags eResultFlag { get; private set; }
    /// <summary>
    /// These amounts are SecurityLong values read and written only through GetValue and SetValue;
    /// Awake creates them, so they are null before it runs.
    /// </summary>
    public SecurityLong earnedEXP { get; private set; }
    public SecurityLong earnedSoftCurrency { get; private set; }
    public SecurityLong clearBonusEXP { get; private set; }
    public SecurityLong clearBonusSoftCurrency { get; private set; }
    public SecurityLong buffBonusEXP { get; private set; }
    public SecurityLong buffBonusSoftCurrency { get; private set; }
    public StageProperty stagePty { get; private set; }
    public string debugInfo { get; private set; }
    public int levelUpCount { get; private set; }
    public int levelUpRewardSoftCurrency { get; private set; }
    /// <summary>
    /// Counts per type for the current run only; BeginToCollectRecord clears both dictionaries.
    /// </summary>
    public Dictionary<GameEnums, int> killCounter = new Dictionary<GameEnums, int>();
    public Dictionary<GameEnums, int> controlCounter = new Dictionary<GameEnums, int>();
    /// <summary>
    /// Kept across runs of the same stage, so repeated failures add up; a different stage resets
    /// it.
    /// </summary>
    public int stageFailureCount { get; private set; }
    /// <summary>
    /// The stage UpdateStage unlocked for this result, or 0 when none was.
    /// </summary>
    public int openedStageID { get; private set; }

    // 재 시도 카운트
    public int retryCount { get; private set; }
    private const int maxRetryCount = 2;
    /// <summary>
    /// After one successful TryRetry this gives 2 - 1 = 1.
    /// </summary>
    public int remainRetryCount { get { return maxRetryCount - retryCount; } }

    // 부활 횟수 카운트
    public int revivalCount { get; private set; }
    private int maxRevivalCount = 3;
    /// <summary>
    /// Three minus the revivals bought with TryReviveHero in this run.
    /// </summary>
    public int remainRevivalCount { get { return maxRevivalCount - revivalCount; } }

    // 부스트 아이템 중복 사용을 막는다.
    private List<ItemData> rewardBuffItems = new List<ItemData>();

    // 별점이 달라지는 계산이 발생했을 경우
    public int beginTotalStar { get; private set; }

    // 출석체크 보상 지급했는지
    public bool isAttendanceCompletion { get; private set; }

    // 새로 달성한 미션들
    public List<CompleteMission> newCompleteMissionIDs = new List<CompleteMission>();

    private static Action<long> adm;

    // Mono
    public void Awake()
    {
        earnedEXP = new SecurityLong();
        earnedSoftCurrency = new SecurityLong();
        clearBonusEXP = new SecurityLong();
        clearBonusSoftCurrency = new SecurityLong();
        buffBonusEXP = new SecurityLong();
        buffBonusSoftCurrency = new SecurityLong();
    }

    // Data
    public event Action<long> onChangedCurrency = (long a) => { ; };

    public void BeginToCollectRecord(StageProperty thatStagePty, int thatBeginTotalStar, bool thatIsAttendanceCompletion)
    {
        // StageProperty 가 같다면 = 재시도.
        if (null == stagePty || stagePty.stageID != thatStagePty.stageID)
        {
            // The first run or a new stage ID restarts the failure count; a retry of the same
            // stage keeps it.
            stageFailureCount = 0;
        }

        // Assigning rather than OR-ing drops every flag from the previous run, including Paid, so
        // PayResult can pay again.
        eResultFlag = ResultFlags.eResultFlagPlay;
        stagePty = thatStagePty;
        // Only soft currency is reset here because it adds up during play; the EXP and clear
        // amounts are reset in SettingResult.
        earnedSoftCurrency.SetValue(0);
        debugInfo = string.Empty;
        levelUpCount = 0;
        levelUpRewardSoftCurrency = 0;
        openedStageID = 0;

        if (Singleton<GameMgr>.Instance.dataMgr.conf.advertisingInitialStage <= stagePty.stageID)
        {
            // Stages at or past the configured advertisingInitialStage get the HasAD flag.
            IncludeFlag(ResultFlags.eResultFlagHasAD);
        }

        beginTotalStar = thatBeginTotalStar;
        isAttendanceCompletion = thatIsAttendanceCompletion;

        killCounter.Clear();
        controlCounter.Clear();
        newCompleteMissionIDs.Clear();

        // Cleared so boost items from a previous run add nothing to this run's bonus.
        rewardBuffItems.Clear();
    }
    public void ResetOpenedStageID()
    {
        openedStageID = 0;
    }
    public void AddBuffRewardItem(ItemData buffRewardItem)
    {
        if (null == buffRewardItem) return;
        // Each added entry counts once in SettingResult, so adding the same item twice doubles its
        // share.
        rewardBuffItems.Add(buffRewardItem);
    }

    public bool HasFlag(ResultFlags flag)
    {
        // Every bit of flag must be set: HasFlag(Has | Failure) is true only when both flags are
        // present.
        return (eResultFlag & flag) == flag;
    }

    public void IncludeFlag(ResultFlags flag)
    {
        eResultFlag |= flag;
    }

    public void SettingResult()
    {
        // 부스트 보상
        float buffRate = 0f;
        foreach (ItemData itemData in rewardBuffItems)
        {
            // The else-if means an item with both properties adds only 0.5; one 50 item plus one
            // 100 item gives a rate of 1.5.
            if (itemData.HasProperty(GameEnums.eBuffReward50))
            {
                buffRate += 0.5f;
            }
            else if (itemData.HasProperty(GameEnums.eBuffReward100))
            {
                buffRate += 1f;
            }
        }

        // 결과 계산
        earnedEXP.SetValue(0);
        // earnedEXP is zeroed above, so the EXP total is the clear bonus and its buff share.
        clearBonusEXP.SetValue(0);
        clearBonusSoftCurrency.SetValue(0);

        if (HasFlag(ResultFlags.eResultFlagSuccess))
        {
            clearBonusEXP.SetValue(stagePty.clearEXP.GetValue());
            clearBonusSoftCurrency.SetValue(stagePty.clearMoney.GetValue());
        }
        // 실패 카운트.
        if (HasFlag((ResultFlags.eResultFlagHas | ResultFlags.eResultFlagFailure)))
        {
            // Counts only when Has and Failure are both set; a run ended without a result adds no
            // failure.
            ++stageFailureCount;
        }

        // The bonus is the base total times the rate, rounded up: 35 soft currency at rate 0.5
        // gives 17.5, stored as 18.
        buffBonusEXP.SetValue(Mathf.CeilToInt((earnedEXP.GetValue() + clearBonusEXP.GetValue()) * buffRate));
        buffBonusSoftCurrency.SetValue(Mathf.CeilToInt((earnedSoftCurrency.GetValue() + clearBonusSoftCurrency.GetValue()) * buffRate));
    }

    public void PayResult()
    {
        // The Paid flag makes a second call in the same run pay nothing.
        if (HasFlag(ResultFlags.eResultFlagHas) &&
            !HasFlag(ResultFlags.eResultFlagPaid))
        {
            // 보상 지급
            IncludeFlag(ResultFlags.eResultFlagPaid);

            Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(earnedSoftCurrency.GetValue() + clearBonusSoftCurrency.GetValue() + buffBonusSoftCurrency.GetValue());

            // The level before saving lets the check below confirm that SaveExp's count matches
            // the real level change.
            long oldLv = Singleton<GameMgr>.Instance.sgMgr.heroLv;
            levelUpCount = Singleton<GameMgr>.Instance.sgMgr.SaveExp(earnedEXP.GetValue() + clearBonusEXP.GetValue() + buffBonusEXP.GetValue());
            if (0 < levelUpCount &&
                levelUpCount == Singleton<GameMgr>.Instance.sgMgr.heroLv - oldLv)
            {
                // 레벨업 보상
                levelUpRewardSoftCurrency = 0;
                for (int i = 0; i < levelUpCount; ++i)
                {
                    // Sums the reward of each newly reached level, counting down from the current
                    // one: going from level 4 to 6 adds the rewards of levels 6 and 5.
                    HeroLv tempHeroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(Singleton<GameMgr>.Instance.sgMgr.heroLv - i);
                    levelUpRewardSoftCurrency += tempHeroLv.levelUpRewardBill;
                }

                Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(levelUpRewardSoftCurrency);
            }
        }
    }

    public void SettingDebug()
    {
    }

    public void EarnSoftCurrency(int amt)
    {
        // Listeners receive the new running total, not the amount just added.
        earnedSoftCurrency.SetValue(earnedSoftCurrency.GetValue() + amt);

        if (null != onChangedCurrency)
        {
            onChangedCurrency(earnedSoftCurrency.GetValue());
        }
    }

    public void CountKilledZombie(GameEnums zombieType)
    {
        // 일반 좀비 번위가 아니다.
        if (!(zombieType > GameEnums.eZombieBegin &&
            zombieType < GameEnums.eZombieEnd))
        {
            return;
        }
        if (!killCounter.ContainsKey(zombieType))
        {
            // A missing key is first added at zero so the increment below has an entry.
            killCounter.Add(zombieType, 0);
        }
        ++killCounter[zombieType];

        // 업적 : 좀비 처치.
        Singleton<GameMgr>.Instance.achieveKeeper.KilledZombie(zombieType, 1);
    }
    public void CountControl(GameEnums controlType)
    {
        // Same exclusive range check as for kills, using the control bounds.
        if (!(controlType > GameEnums.eControlBegin &&
            controlType < GameEnums.eControlEnd))
        {
            return;
        }
        if (!controlCounter.ContainsKey(controlType))
        {
            controlCounter.Add(controlType, 0);
        }
        ++controlCounter[controlType];

        // 업적 : 컨트롤 사용
        Singleton<GameMgr>.Instance.achieveKeeper.Used(controlType, 1);
    }

    public void GoToResult(bool thatHasResult, bool thatIsSuccess)
    {
        // Result Flag
        IncludeFlag(thatHasResult ? ResultFlags.eResultFlagHas : ResultFlags.eResultFlagNone);
        IncludeFlag(thatIsSuccess ? ResultFlags.eResultFlagSuccess : ResultFlags.eResultFlagFailure);
        // Order matters: PayResult pays the amounts SettingResult just computed, and LogStageStats
        // logs the missions that UpdateAndRewardMissions stored.
        SettingResult();

        // Money and EXP
        PayResult();

        // Mission
        UpdateAndRewardMissions();

        // Stage
        UpdateStage();

        // Debug
        SettingDebug();

        // retry count reset
        retryCount = 0;
        // revival count reset
        revivalCount = 0;

        // 저장
        Singleton<GameMgr>.Instance.sgMgr.SavePlayedTime();

        // 로그
        LogStageStats();

        // 변경
        SceneLoader loader = SceneLoader.Loader().SetSceneName("Scene_Ep3_Fix").SetSceneMode(SceneLoadMode.eSceneMain).SetBGM("BGM_UI_1");
        // The main scene loads after every result, success or not.
        SceneLoader.AsyncLoadScene(loader);
    }

    private void LogStageStats()
    {
        // 게임플레이 했을 때.
        if (HasFlag(ResultFlags.eResultFlagHas))
        {
            GaMgr gaMgr = Singleton<GameMgr>.Instance.gaMgr;
            // 성공,
            if (HasFlag(ResultFlags.eResultFlagSuccess))
            {
                // 성공했을 때, 완료한 미션 수를 체크한다.
                int completedMissionNum = 0;
                // Counts every mission of the stage that is complete in the save, including ones
                // finished in earlier runs.
                for (int i = 0; i < stagePty.missionIDs.Count; ++i)
                {
                    if (Singleton<GameMgr>.Instance.sgMgr.IsCompletionMission(stagePty.missionIDs[i]))
                    {
                        ++completedMissionNum;
                    }
                }
                gaMgr.LogEvent("StageStats", "StageCloseToSucceed", stagePty.stageID.ToString(), completedMissionNum);

                // 신규 달성 미션 로그
                for (int i = 0; i < newCompleteMissionIDs.Count; ++i)
                {
                    gaMgr.LogEvent(
                        "MissionStats",
                        "MissionCompletion",
                        newCompleteMissionIDs[i].missionID.ToString(),
                        0
                        );
                }
            }
            // 실패.
            else if (HasFlag(ResultFlags.eResultFlagFailure))
            {
                // The hero's survival time is converted to a whole number for the event value.
                long survivalSeconds = Convert.ToInt64(Singleton<GameMgr>.Instance.heroPropertyCache.beh.survivalTime);
                gaMgr.LogEvent("StageStats", "StageCloseToFail", stagePty.stageID.ToString(), survivalSeconds);
            }
        }
        // 게임 플레이 안한상태로, 끝.
        else
        {
            // Without the Has flag the run is logged as cancelled, with value 0.
            Singleton<GameMgr>.Instance.gaMgr.LogEvent("StageStats", "StageCloseToCancel", stagePty.stageID.ToString(), 0);
        }
    }

    private void UpdateStage()
    {
        // 게임을 플레이 하지 않았다.
        if (!HasFlag(ResultFlags.eResultFlagPlay | ResultFlags.eResultFlagHas)) return;

        // The stage updated is sgMgr's current stage, not stagePty; Play and Has must both be set
        // to get here.
        int curStageID = Singleton<GameMgr>.Instance.sgMgr.currentStageID;

        // 실패
        if (HasFlag(ResultFlags.eResultFlagFailure))
        {
            // Failure records the attempt and returns, so nothing is unlocked.
            Singleton<GameMgr>.Instance.sgMgr.UpdateStageACL(curStageID, 0, 1);
            return;
        }
        // 성공
        if (HasFlag(ResultFlags.eResultFlagSuccess))
        {
            Singleton<GameMgr>.Instance.sgMgr.UpdateStageACL(curStageID, 1, 0);
        }

        // 다음 스테이지 잠금 해제
        StageProperty curStageProperty = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(curStageID);
        int findEPIndex = curStageProperty.epIndex;
        // The search for a stage to unlock starts one index after the current stage in the same
        // episode.
        int findSTIndex = curStageProperty.stageIndex + 1;

        // !warning : Stage 인덱스가 꼬리에 꼬리를 물고 구성되어 있어, 잠긴 스테이지가 나올 때 까지 찾는다.
        while (true)
        {
            // An episode with no stages ends the search, which also stops the loop after the last
            // episode.
            int curEPStageCount = Singleton<GameMgr>.Instance.dataMgr.GetStageCountByEpIndex(findEPIndex);

            // 에피소드가 아예 없다!.
            if (0 >= curEPStageCount) break;

            // 현재 에피소드에서 스테이지를 못찾았을 때.
            if (curEPStageCount < findSTIndex)
            {
                // Past this episode's count, the search moves to index 0 of the next episode.
                ++findEPIndex;
                findSTIndex = 0;
                continue;
            }

            StageProperty toOpenStagePty = Singleton<GameMgr>.Instance.dataMgr.GetStageByIndex(findEPIndex, findSTIndex);
            // 비어있는 항목이라면 다음에서 찾는다.
            if (null == toOpenStagePty)
            {
                // Empty slots are skipped within the same episode.
                ++findSTIndex;
                continue;
            }

            // 스테이지 ACL 테이블에 이미 해당 스테이지가 있다면.
            if (null != Singleton<GameMgr>.Instance.sgMgr.GetStageACL(toOpenStagePty.stageID))
            {
                // A stage that already has an entry stops the search, so at most one stage is
                // unlocked per result.
                break;
            }

            // 잠금 해제된 스테이지.
            openedStageID = toOpenStagePty.stageID;
            // The first stage found without an entry gets one and is reported through
            // openedStageID.
            Singleton<GameMgr>.Instance.sgMgr.AddStageACL(openedStageID);
            // !warning : 숨겨진 스테이지 일 경우,
            if (3000 > openedStageID)
            {
                // Only IDs below 3000 also become the current stage; higher IDs are unlocked but
                // leave the current stage unchanged.
                Singleton<GameMgr>.Instance.sgMgr.SetCurrentStageID(openedStageID);
            }
            break;
        }
    }

    private void UpdateAndRewardMissions()
    {
        // Only a successful run rewards missions.
        if (!HasFlag(ResultFlags.eResultFlagSuccess)) return;

        // 현재 완료된 미션을 가져온다.

        newCompleteMissionIDs.Clear();
        // The list is replaced by the one missionMgr returns; the Clear above empties only the
        // previous list.
        newCompleteMissionIDs = Singleton<GameMgr>.Instance.missionMgr.GetCompletedMissionStage();

        // 완료된 미션에 대해서 보상을 준다.

        for (int i = 0; i < newCompleteMissionIDs.Count; ++i)
        {
            CompleteMission curCM = newCompleteMissionIDs[i];
            MissionData curMissionData = Singleton<GameMgr>.Instance.dataMgr.GetMissionData(curCM.missionID);
            if (null == curMissionData) continue;

            // Both totals restart for each mission, so the caps below apply per mission.
            int totalRewardSoftCurrency = 0;
            int totalRewardHardCurrency = 0;
            for (int j = 0; j < curMissionData.rewards.Count; ++j)
            {
                ItemIDQty rewardIIQ = curMissionData.rewards[j];
                // Entries with no item ID or a non-positive quantity are skipped.
                if (0 >= rewardIIQ.itemID || 0 >= rewardIIQ.qty.GetValue()) continue;
                ItemData rewardItemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(rewardIIQ.itemID);
                if (null == rewardItemData) continue;

                // 보스트 보상 처리
                if (rewardItemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
                {
                    // !warning : 비상식 부스트 보상
                    if (5 >= rewardIIQ.qty.GetValue())
                    {
                        // A boost reward is granted only when its quantity is 5 or less; larger
                        // quantities are skipped.
                        Singleton<GameMgr>.Instance.sgMgr.AddItem(
                            rewardItemData.id, 1, rewardIIQ.qty.GetValue(), 0);
                    }
                }
                // 소프트 화폐 보상 처리
                else if (GameEnums.eSoftCurrency == 
                    rewardItemData.GetPropertyByRange(GameEnums.eCurrencyBegin, GameEnums.eCurrencyEnd))
                {
                    // The running total includes this entry before the check, so with entries of
                    // 30000 and 30000 the second brings it to 60000 and is not paid.
                    totalRewardSoftCurrency += rewardIIQ.qty.GetValue();

                    // !warning : 비상식 소프트 화폐 처리
                    if (50000 >= totalRewardSoftCurrency)
                    {
                        Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(rewardIIQ.qty.GetValue());
                    }
                }
                // 하드 화폐 보상 처리
                else if (GameEnums.eHardCurrency ==
                    rewardItemData.GetPropertyByRange(GameEnums.eCurrencyBegin, GameEnums.eCurrencyEnd))
                {
                    // Same cap pattern with a limit of 5: entries of 3 and 3 pay only the first.
                    totalRewardHardCurrency += rewardIIQ.qty.GetValue();

                    // !warning : 비상식 하드 화폐 처리
                    if (5 >= totalRewardHardCurrency)
                    {
                        Singleton<GameMgr>.Instance.sgMgr.AddHardCurrency(rewardIIQ.qty.GetValue());
                    }
                }
            }
        }
    }

    // 스테이지를 다시 플레이 한다.
    public bool TryRetry(StageProperty spty)
    {
        // 리트라이 횟수를 가진다.
        if (maxRetryCount <= retryCount) return false;

        // The current auto-play state is passed on so the retried stage starts with the same
        // setting.
        bool isNeedAutoPlay = Singleton<GameMgr>.Instance.heroPropertyCache.autoPlay.isPlaying;
        if (Singleton<GameMgr>.Instance.TryPlayStage(spty.sceneName, spty.staminaRetry, true, isNeedAutoPlay))
        {
            // The retry counts only when TryPlayStage succeeds, and each retry starts with no
            // revivals used.
            ++retryCount;
            revivalCount = 0;
            Singleton<GameMgr>.Instance.gaMgr.LogEvent("StageStats", "StageRetry", spty.stageID.ToString(), 0);
            return true;
        }

        return false;
    }

    // 부활 비용 반환
    public int GetRevivalPrice()
    {
        HeroPropertyCache hpc = Singleton<GameMgr>.Instance.heroPropertyCache;

        // The price grows with each revival: with a base of 10 and an increase of 0.5, the first
        // revival costs 10, the second 10 + ceil(5) = 15, the third 20.
        return (hpc.prop.revivalHardCurrency + Mathf.CeilToInt(hpc.prop.revivalHardCurrency * (revivalCount * hpc.prop.revivalExpenseIncrease)));
    }

    // 부활
    public bool TryReviveHero()
    {
        int revivalPrice = Singleton<GameMgr>.Instance.resultMgr.GetRevivalPrice();
        // If SubHardCurrency returns false the hero is not revived and the count stays the same.
        if (Singleton<GameMgr>.Instance.sgMgr.SubHardCurrency(revivalPrice))
        {
            ++revivalCount;
            Singleton<GameMgr>.Instance.heroPropertyCache.beh.Revive();
            return true;
        }

        return false;
    }
}
