/*
 * Tracks three kinds of missions. Stage missions are rebuilt from a list of IDs when a stage
 * begins. Daily missions are re-rolled once the saved time section falls behind the current local
 * one. An attendance record counts days. Game events arrive through the WriteAbout methods, which
 * pass them to matching unfinished missions through two generic templates. A daily mission that
 * completes there raises the alarm event, and also the short alarm when no stage is playing.
 * Paying a reward sets ePaid, saves through sgMgr and raises the alarm. GetDailyAlarmString turns
 * completed-minus-paid counts into a badge string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionMgr : MonoBehaviour
{
    /// <summary>
    /// Raised by OnChangedAlarm, which first sets the daily-alarm temp status that
    /// GetDailyAlarmString checks; it starts with an empty handler, so invoking it needs no
    /// subscriber.
    /// </summary>
    public event System.Action onChangedDailyAlarm = () => { };
    /// <summary>
    /// Raised only when a daily mission completes while no stage is playing; completions during a
    /// stage are counted in dailyNumDuringStagePlay instead.
    /// </summary>
    public event System.Action onShortDailyAlarm = () => { };
    /// <summary>
    /// Null until TryReadyAttendanceMission runs; TryPayTodayAttendanceReward requires it to be
    /// loaded, while the other readers check for null.
    /// </summary>
    public SavedAttendanceMission cachedSAM { get; private set; }
    public bool isPlayingStage { get; private set; }
    /// <summary>
    /// Reset only by BeginStageMissions; EndStageMissions leaves it unchanged.
    /// </summary>
    public int dailyNumDuringStagePlay { get; private set; }
    public List<StageMission> playMissions = new List<StageMission>();
    public List<DailyMission> dailyMissions = new List<DailyMission>();
    /// <summary>
    /// Routes soft-currency changes to the daily missions; calling it twice adds a second
    /// subscription and feeds each change in twice.
    /// </summary>
    public void Ready()
    {
        Singleton<GameMgr>.Instance.sgMgr.onChangedSoftCurrency += WriteAboutChangeSoftCurrency;
    }

#region Stage Play
    /// <summary>
    /// Rebuilds playMissions from the given IDs in order. An ID the factory cannot build is
    /// skipped. A mission the save already records as completed starts with eComplete and ePaid
    /// set, so the stage template and GetCompletedMissionStage pass over it.
    /// </summary>
    public void BeginStageMissions(List<int> missionIDs)
    {
        isPlayingStage = true;
        dailyNumDuringStagePlay = 0;

        playMissions.Clear();        

        for(int i = 0; i < missionIDs.Count; i++)
        {
            int missionID = missionIDs[i];
            StageMission playMission = StageMissionFactory.CreateWithReady(missionID);
            if(null == playMission)
            {
                continue;
            }

            if(Singleton<GameMgr>.Instance.sgMgr.IsCompletionMission(missionID))
            {
                playMission.IncludeStatus(MissionStatus.eComplete | MissionStatus.ePaid);
            }

            playMissions.Add(playMission);
        }
    }

    /// <summary>
    /// Only clears the flag; playMissions and dailyNumDuringStagePlay stay as they are, and later
    /// daily completions raise the short alarm again.
    /// </summary>
    public void EndStageMissions()
    {
        isPlayingStage = false;
    }

    /// <summary>
    /// 일일 미션을 체크하여(날짜 변경 시) 미션을 읽어온다
    /// </summary>
    /// <returns></returns>
    public void TryReadyDailyMissions()
    {
        long systemDailyTimeSection = Singleton<GameMgr>.Instance.sgMgr.dailyMissionTimeSection;
        // Time sections compare as numbers. A saved section smaller than the current one, or an
        // empty save, triggers a fresh roll.
        long currentTimeSection = GHelper.TimeSectionByLocal();

        // 새로운 일일미션을 만들어낸다
        if( systemDailyTimeSection < currentTimeSection ||
            Singleton<GameMgr>.Instance.sgMgr.CountSavedDailyMission() == 0 )
        {   
            // Cleared first so that the list handed to SaveSavedDailyMission holds only the new
            // set.
            dailyMissions.Clear();

            var missionDailyDataList = RandomMissionDailyData();
            var userLv = Singleton<GameMgr>.Instance.sgMgr.heroLv;

            for(int i = 0; i < missionDailyDataList.Count; i++)
            {
                var missionDailyData = missionDailyDataList[i];

                // Each rolled mission gets new saved progress built from the current hero level; a
                // mission whose factory returns null is left out of both the list and the save.
                var savedDailyMission = SavedDailyMissionFactory.CreateWithReady(userLv, missionDailyData);
                var dailyMission = DailyMissionFactory.CreateWithReady(missionDailyData, savedDailyMission);
                if (null == dailyMission)
                {
                    continue;
                }

                dailyMissions.Add(dailyMission);
            }

            Singleton<GameMgr>.Instance.sgMgr.SaveSavedDailyMission(dailyMissions);
            // Storing the current section makes later calls skip the roll until the section
            // advances again.
            Singleton<GameMgr>.Instance.sgMgr.SetDailyMissionTimeSection(currentTimeSection);

            OnChangedAlarm();
        }
        // 목록이 비어있고 저장된 일일미션이 있다면 불러온다
        else if ( 0 >= dailyMissions.Count &&
                  0 < Singleton<GameMgr>.Instance.sgMgr.CountSavedDailyMission())
        {
            Singleton<GameMgr>.Instance.sgMgr.ForeachSavedDailyMission(sdm =>
            {
                // Each mission is rebuilt from the static data for the saved ID plus the saved
                // record itself, so progress and status carry over.
                var missionDailyData = Singleton<GameMgr>.Instance.dataMgr.GetMissionDailyData(sdm.missionID);

                var dailyMission = DailyMissionFactory.CreateWithReady(missionDailyData, sdm);
                if( null != dailyMission )
                {
                    dailyMissions.Add(dailyMission);
                }
            });
            
            // Sends one completion notice per already-paid mission, the same notice
            // TryPayDailyMission sends at payment, to the freshly built missions; the template
            // ignores a receiver that is already complete or paid.
            for(int i = 0; i < dailyMissions.Count; i++)
            {
                DailyMission dm = dailyMissions[i];
                if (dm.HasStatus(MissionStatus.ePaid))
                {
                    WriteAboutCompleteDailyMission(dm.missionDailyData.missionID);
                }
            }
        }
    }

    /// <summary>
    /// Picks up to six missions from the whole daily pack in one random order: three of grade 1,
    /// then one of grade 2 whose type is not already picked, then one of grade 3 that passes an
    /// upgrade-level cap, then one of grade 9. A grade with too few eligible entries yields fewer,
    /// so the list can be shorter than six.
    /// </summary>
    List<MissionDailyData> RandomMissionDailyData()
    {
        IList<MissionDailyData> missionDailyDataPack = Singleton<GameMgr>.Instance.dataMgr.missionDailyPack;

        // 데이터의 인덱스를 갖고있다
        List<int> shufflePack = new List<int>(missionDailyDataPack.Count);
        // One index per pack entry; each grade pick below walks this same shuffled order from the
        // start and takes only entries of its own grade.
        for(short i = 0; i < missionDailyDataPack.Count; i++)
        {
            shufflePack.Add(i);
        }

        GHelper.Shuffle(shufflePack, MT19937.Range); // 인덱스를 셔플한다

        List<MissionDailyData> missionDailyDataList = new List<MissionDailyData>();

        // grade 1일 미션 뽑기 ( 3 )
        PickupMissionDailyDataByGrade(1, 3, shufflePack, missionDailyDataPack, (missionDailyData)=>
        {
            missionDailyDataList.Add(missionDailyData);
            return true;
        });

        // grade 2일 미션 뽑기 ( 1 )
        PickupMissionDailyDataByGrade(2, 1, shufflePack, missionDailyDataPack, (missionDailyData) =>
        {
            // Compares only against the grade-1 picks made so far; a clash moves on to the next
            // grade-2 index in shuffled order.
            if(null != missionDailyDataList.Find((innerData)=> { return missionDailyData.missionType == innerData.missionType; } ))
            {
                return false;
            }

            missionDailyDataList.Add(missionDailyData);
            return true;
        });

        // grade 3일 미션 뽑기 ( 1 ) 까다롭다
        PickupMissionDailyDataByGrade(3, 1, shufflePack, missionDailyDataPack, (missionDailyData) =>
        {
            // 미션 타입에 따라 강화 레벨을 확인하여 필터링한다
            if (missionDailyData.missionType == GameEnums.eMissionDailyUpgradeWeapon)
            {
                // Sums the levels of inventory items with a known weapon type; e.g. weapons at 12,
                // 10 and 9 total 31, over 30, so this entry is refused and the next grade-3 entry
                // is tried.
                int sumOfUpgradeLevel = 0;
                var invs = Singleton<GameMgr>.Instance.sgMgr.invs;
                for (int i = 0; i < invs.Count; i++)
                {
                    ItemData invItemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(invs[i].id);
                    if (Singleton<GameMgr>.Instance.dataMgr.GetWeaponType(invItemData) != GameEnums.eUnkown)
                    {
                        sumOfUpgradeLevel += invs[i].lv; // 무기의 강화 레벨을 더한다
                    }
                }


                // 무기의 강화레벨이 전체 무기 레벨의 합 30 초과라면 제외
                if (sumOfUpgradeLevel > 30)
                {
                    return false;
                }
            }
            else if (missionDailyData.missionType == GameEnums.eMissionDailyUpgradeBoost)
            {
                // E.g. extra levels of 6, 5 and 5 total 16, over 15, so this boost mission is
                // refused.
                int sumOfUpgradeLevel = 0;

                sumOfUpgradeLevel += Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(GameEnums.eAbilUseItemExHealth);
                sumOfUpgradeLevel += Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(GameEnums.eAbilUseItemExMagzine);
                sumOfUpgradeLevel += Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(GameEnums.eAbilUseItemExGrear);

                // 부스터의 강화레벨이 전체 부스트 레벨의 합 15 초과라면 제외
                if (sumOfUpgradeLevel > 15)
                {
                    return false;
                }
            }
            else if (missionDailyData.missionType == GameEnums.eMissionDailyUpgradeDropItem)
            {
                int sumOfUpgradeLevel = 0;

                sumOfUpgradeLevel += Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(GameEnums.eAbilUseItemHealth);
                sumOfUpgradeLevel += Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(GameEnums.eAbilUseItemDamageUp);
                sumOfUpgradeLevel += Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(GameEnums.eAbilUseItemMagazineRate);

                // 드롭아이템의 강화레벨이 전체 드롭 아이템 레벨의 합 15 초과라면 제외
                if (sumOfUpgradeLevel > 15)
                {
                    return false;
                }
            }

            // Any other grade-3 type is accepted without a level check.
            missionDailyDataList.Add(missionDailyData);
            return true;
        });

        // Grade 9 takes a single entry with no filter.
        PickupMissionDailyDataByGrade(9, 1, shufflePack, missionDailyDataPack, (missionDailyData) =>
        {
            missionDailyDataList.Add(missionDailyData);
            return true;
        });

        return missionDailyDataList;
    }

    /// <summary>
    /// Walks indexPack in order and hands each entry of the wanted grade to callback, until count
    /// entries are accepted or the pack runs out. The callback both filters and stores; returning
    /// false just moves on. indexPack needs at least missions.Count entries.
    /// </summary>
    void PickupMissionDailyDataByGrade(int grade, int count, List<int> indexPack, IList<MissionDailyData> missions, System.Func<MissionDailyData, bool> callback)
    {
        int checkCount = 0;
        for (int i = 0; i < missions.Count && checkCount < count; ++i)
        {
            int missionIndex = indexPack[i];
            MissionDailyData missionDailyData = missions[missionIndex];
            if (grade != missionDailyData.grade)
            {
                continue;
            }

            if (false == callback(missionDailyData))
            {
                continue;
            }

            ++checkCount;
        }
    }
#endregion

#region Attendance
    /// <summary>
    /// Loads the saved record and starts a new one only when none exists, or when the saved one is
    /// from an earlier section and complete. An uncompleted earlier record is kept, so the day
    /// counter advances only after a cleared day. E.g. a completed day-4 record from an earlier
    /// section becomes a day-5 record with eNone.
    /// </summary>
    public void TryReadyAttendanceMission()
    {
        long localTimeSection = GHelper.TimeSectionByLocal();

        // 이전 출석 미션을 불러온다
        cachedSAM = Singleton<GameMgr>.Instance.sgMgr.GetSavedAttendanceMission();

        System.Func<bool> isRecreateSAMCondition = () =>
        {
            // 이전 출석 미션이 존재하지 않았다
            if (null == cachedSAM)
            {
                return true;
            }

            // 이전 출석 미션이 존재하고, 이전 출석 미션의 시간이 오늘보다 이전이며, 출석 미션을 완료한 상태라면
            if (cachedSAM.timeSection < localTimeSection && MSUtil.Has(cachedSAM.status, MissionStatus.eComplete))
            {
                return true;
            }

            return false;
        };

        // 출석 미션이 없거나, 출석 미션을 완료했다면
        if (isRecreateSAMCondition())
        {
            SavedAttendanceMission attMission = new SavedAttendanceMission();
            attMission.timeSection = localTimeSection;
            attMission.status = MissionStatus.eNone;
            attMission.day = 1;

            if (null != cachedSAM)
            {
                attMission.day = 1 + cachedSAM.day;
            }

            Singleton<GameMgr>.Instance.sgMgr.SetSavedAttendanceMission(attMission);

            // 다시 가져온다            
            cachedSAM = Singleton<GameMgr>.Instance.sgMgr.GetSavedAttendanceMission();
        }
    }

    /// <summary>
    /// Pays the reward for cachedSAM.day once, and only when it is complete and unpaid. If the
    /// table entry, its item or the item's kind cannot be resolved, nothing is granted and false is
    /// returned with the status untouched.
    /// </summary>
    public bool TryPayTodayAttendanceReward()
    {
        if(MSUtil.Has(cachedSAM.status, MissionStatus.ePaid))
        {
            return false;
        }

        if(MSUtil.Has(cachedSAM.status, MissionStatus.eComplete))
        {
            int dayIndex = Singleton<GameMgr>.Instance.dataMgr.DayToDailyAttendanceIndex(cachedSAM.day);

            var dailyAttendance = Singleton<GameMgr>.Instance.dataMgr.GetDailyAttendanceByIndex(dayIndex);
            if (null == dailyAttendance)
            {
                return false;
            }

            ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(dailyAttendance.rewardID);
            if (null == itemData)
            {
                return false;
            }

            // Checked in order, so a boost property takes precedence over a currency property on
            // the same item.
            if(itemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
            {
                // inventory에 추가
                Singleton<GameMgr>.Instance.sgMgr.AddItem(itemData.id, 1, dailyAttendance.rewardQty, 0L);
            }
            // GameRes.eSoftCurrency
            else if (itemData.HasProperty(GameEnums.eSoftCurrency))
            {
                Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(dailyAttendance.rewardQty);
            }
            // GameRes.eCash
            else if (itemData.HasProperty(GameEnums.eHardCurrency))
            {
                // 유저 정보에 캐시추가
                Singleton<GameMgr>.Instance.sgMgr.AddHardCurrency(dailyAttendance.rewardQty);
            }else
            {
                // An item with none of these properties grants nothing and stays unpaid, so the
                // call can be retried.
                return false;
            }

            cachedSAM.status = MSUtil.Inc(cachedSAM.status, MissionStatus.ePaid);

            Singleton<GameMgr>.Instance.sgMgr.SetSavedAttendanceMission(cachedSAM);

            OnChangedAlarm();

            return true;
        }

        return false;
    }
#endregion

    /// <summary>
    /// Grants a complete, unpaid daily mission's reward once. Item and amount come from the
    /// mission's properties, keyed by CRC32 checksums of the names; unlike attendance, stamina
    /// items are also accepted. Every failure returns before ePaid is set.
    /// </summary>
    public bool TryPayDailyMission(DailyMission dailyMission)
    {
        if (null == dailyMission)
        {
            return false;
        }

        if (dailyMission.HasStatus(MissionStatus.ePaid))
        {
            return false;
        }

        if (false == dailyMission.HasStatus(MissionStatus.eComplete))
        {
            return false;
        }

        int rewardID = dailyMission.GetPropertiesInt(CRC32B.Checksum("REWARD_ID"));
        int rewardQty = dailyMission.GetPropertiesInt(CRC32B.Checksum("REWARD_QTY"));

        ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(rewardID);
        if (null == itemData)
        {
            return false;
        }

        if (itemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
        {
            // inventory에 추가
            Singleton<GameMgr>.Instance.sgMgr.AddItem(itemData.id, 1, rewardQty, 0L);
        }
        // GameRes.eSoftCurrency
        else if (itemData.HasProperty(GameEnums.eSoftCurrency))
        {
            Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(rewardQty);
        }
        // GameRes.eCash
        else if (itemData.HasProperty(GameEnums.eHardCurrency))
        {
            // 유저 정보에 캐시추가
            Singleton<GameMgr>.Instance.sgMgr.AddHardCurrency(rewardQty);
        }
        else if (itemData.HasProperty(GameEnums.eStaminaRF))
        {
            Singleton<GameMgr>.Instance.sgMgr.ChargeStamina(rewardQty, 0L);
        }
        else
        {
            return false;
        }

        // The status changes on the mission's saved record; sgMgr is then told its saved list
        // changed.
        dailyMission.cachedSDM.status = MSUtil.Inc(dailyMission.cachedSDM.status, MissionStatus.ePaid);
        Singleton<GameMgr>.Instance.sgMgr.ChangedSavedDailyMission();
        Singleton<GameMgr>.Instance.missionMgr.OnChangedAlarm();

        // Paying a regular mission advances the complete-daily-missions counter; paying that
        // counter mission does not feed itself.
        if (GameEnums.eMissionDailyComplete != dailyMission.missionDailyData.missionType)
        {
            WriteAboutCompleteDailyMission(dailyMission.missionDailyData.missionID);
        }

        dailyMission.OnPaid();        

        return true;
    }

    /// <summary>
    /// Counts stage missions that pass MSUtil.Has for the combined mask, including those preset
    /// from the save in BeginStageMissions.
    /// </summary>
    public int CountCompletedMission()
    {
        int count = 0;
        for(int i = 0; i < playMissions.Count; i++)
        {
            StageMission m = playMissions[i];
            if (false == MSUtil.Has(m.status, MissionStatus.eComplete | MissionStatus.ePaid))
            {
                continue;
            }

            ++count;
        }

        return count;
    }

    /// <summary>
    /// False until TryReadyAttendanceMission has loaded a record.
    /// </summary>
    public bool IsAttendanceCompletion()
    {
        // 출석을 시작도 안했다
        if(null == cachedSAM)
        {
            return false;
        }

        return MSUtil.Has(cachedSAM.status, MissionStatus.eComplete | MissionStatus.ePaid);
    }

    /// <summary>
    /// Returns stage missions completed in this play that are unpaid and not yet recorded as
    /// completed in the save, and records them through AddCompletionMissions. Missions preset in
    /// BeginStageMissions carry ePaid and are skipped.
    /// </summary>
    public List<CompleteMission> GetCompletedMissionStage()
    {
        List<CompleteMission> completedMissions = new List<CompleteMission>();

        for(int i = 0; i < playMissions.Count; i++)
        {
            StageMission m = playMissions[i];
            if (MSUtil.Has(m.status, MissionStatus.ePaid))
            {
                continue;
            }

            if (false == MSUtil.Has(m.status, MissionStatus.eComplete))
            {
                continue;
            }

            // 완료 미션은 클리어 여부에서만 까다롭다
            // 성공미션, 완료미션으로 갈려있는데 이 둘의 차이는
            // 성공미션 - 스테이지에서 클리어시 강제적으로 완료된 상태
            // 완료미션 - 스테이지가 아닌곳에 표시.. 즉 실제 완료되었음을 의미
            // 만약 성공미션중 완료되었다면 완료된 미션에서 처리하지 않는다
            if(false == Singleton<GameMgr>.Instance.sgMgr.IsCompletionMission(m.missionData.missionID))
            {
                CompleteMission cm = new CompleteMission();
                cm.missionID = m.missionData.missionID;

                completedMissions.Add(cm);
            }
        }

        // No save call when nothing new was found.
        if (0 < completedMissions.Count)
        {
            Singleton<GameMgr>.Instance.sgMgr.AddCompletionMissions(completedMissions);           
        }

        return completedMissions;
    }

    /// <summary>
    /// First daily mission of the complete-daily-missions type, or null when the current set has
    /// none.
    /// </summary>
    public DailyMission GetDailyMissionComplete()
    {
        for(int i = 0; i < dailyMissions.Count; i++)
        {
            var dailyMission = dailyMissions[i];
            if (GameEnums.eMissionDailyComplete != dailyMission.missionDailyData.missionType)
            {
                continue;
            }

            return dailyMission;
        }

        return null;
    }

    /// <summary>
    /// The temp status is set before listeners run, so a listener calling GetDailyAlarmString finds
    /// it set.
    /// </summary>
    public void OnChangedAlarm()
    {
        if(null != onChangedDailyAlarm)
        {
            Singleton<GameMgr>.Instance.slMgr.IncTempStatus(TempStatus.eTempHasAlarmDaily);
            onChangedDailyAlarm();
        }
    }

    public void OnShortDailyAlarm()
    {
        if(null != onShortDailyAlarm)
        {
            onShortDailyAlarm();
        }
    }

    /// <summary>
    /// Empty unless the temp status is set. Daily missions and attendance are counted together.
    /// Three complete with one paid shows "2". None complete and none paid shows "!". All completed
    /// ones paid shows empty.
    /// </summary>
    public string GetDailyAlarmString()
    {
        string alarmString = string.Empty;

        if(false == Singleton<GameMgr>.Instance.slMgr.HasTempStatus(TempStatus.eTempHasAlarmDaily))
        {
            return alarmString;
        }

        int completedCount = 0;
        int paidCount = 0;

        for(int i = 0; i < dailyMissions.Count; i++)
        {
            if(dailyMissions[i].HasStatus(MissionStatus.eComplete))
            {
                ++completedCount;
            }

            if(dailyMissions[i].HasStatus(MissionStatus.ePaid))
            {
                ++paidCount;
            }
        }

        if(null != cachedSAM)
        {
            if (MSUtil.Has(cachedSAM.status, MissionStatus.eComplete))
            {
                ++completedCount;
            }

            if (MSUtil.Has(cachedSAM.status, MissionStatus.ePaid))
            {
                ++paidCount;
            }            
        }

        int remainedReward = (completedCount - paidCount);

        if(0 < remainedReward)
        {
            alarmString = remainedReward.ToString();
        }
        else if(0 == remainedReward && 0 == paidCount)
        {
            alarmString = "!";
        }

        return alarmString;
    }

#region Mission Notification
    /// <summary>
    /// Passes an event to each stage mission that is not done, has a matching recvType and is of
    /// class T. The cast skips other classes sharing the recvType. Unlike the daily template,
    /// nothing is checked after the write.
    /// </summary>
    public void WriteMissionStageTemplate<T>(GameEnums recvType, System.Action<T> writer) where T : StageMission
    {
        for (int i = 0; i < playMissions.Count; i++)
        {
            StageMission m = playMissions[i];
            if (MSUtil.Has(m.status, MissionStatus.eComplete | MissionStatus.ePaid))
            {
                continue;
            }

            if (m.missionData.recvType != recvType)
            {
                continue;
            }

            T mission = m as T;
            if(null == mission)
            {
                continue;
            }

            writer(mission);
        }
    }

    /// <summary>
    /// Same filter as the stage template, applied to daily missions. After each write, a mission
    /// that became complete gets OnComplete and the alarm. The completion is then either counted
    /// for the current stage or announced with the short alarm.
    /// </summary>
    public void WriteMissionDailyTemplate<T>(GameEnums recvType, System.Action<T> writer) where T : DailyMission
    {
        for (int i = 0; i < dailyMissions.Count; i++)
        {
            var m = dailyMissions[i];            
            
            if (m.missionDailyData.recvType != recvType)
            {
                continue;
            }

            if(m.HasStatus(MissionStatus.eComplete | MissionStatus.ePaid))
            {
                continue;
            }

            T mission = m as T;
            if(null == mission)
            {
                continue;
            }

            writer(mission);

            // A mission completing here is reported once, since the filter above skips it on every
            // later event.
            if(mission.HasStatus(MissionStatus.eComplete))
            {
                mission.OnComplete();
                OnChangedAlarm();

                if (isPlayingStage)
                {
                    ++dailyNumDuringStagePlay;
                }else
                {
                    OnShortDailyAlarm();
                }
            }
        }      
    }

    public void WriteAboutKickZombie(GameEnums zombieType)
    {
        WriteMissionStageTemplate<StageMissionKickZombie>(GameEnums.eMissionRecvKickZombie, (mission) =>
        {
            mission.OnWrite(zombieType);
        });
    }

    public void WriteAboutKillZombie(GameEnums zombieType, GameEnums damageOwner1, GameEnums damageOwner2)
    {
        WriteMissionStageTemplate<StageMissionKillZombie>(GameEnums.eMissionRecvKillZombie, (mission) =>
        {
            mission.OnWrite(zombieType, damageOwner1, damageOwner2);
        });

        WriteMissionDailyTemplate<DailyMissionKillZombie>(GameEnums.eMissionRecvKillZombie, (mission) =>
        {
            mission.OnWrite(zombieType);
        });
    }

    public void WriteAboutControl(GameEnums controlType)
    {
        WriteMissionStageTemplate<StageMissionControl>(GameEnums.eMissionRecvControl, (mission) =>
        {
            mission.OnWrite(controlType);
        });
    }

    public void WriteAboutUse(GameEnums useType)
    {
        WriteMissionStageTemplate<StageMissionUse>(GameEnums.eMissionRecvUse, (mission) =>
        {
            mission.OnWrite(useType);
        });

        WriteMissionDailyTemplate<DailyMissionUseBoost>(GameEnums.eMissionRecvUse, (mission) =>
        {
            mission.OnWrite(useType);
        });
    }

    /// <summary>
    /// Clearing a stage also marks a loaded attendance record complete once; the payout still waits
    /// for TryPayTodayAttendanceReward.
    /// </summary>
    public void WriteAboutStageClear(int stageID, float clearTime)
    {
        WriteMissionStageTemplate<StageMissionClearTime>(GameEnums.eMissionRecvClearStage, (mission) =>
        {
            mission.OnWrite(clearTime);
        });
        WriteMissionDailyTemplate<DailyMissionClearStage>(GameEnums.eMissionRecvClearStage, (mission) =>
        {
            mission.OnWrite(stageID, clearTime);
        });

        if(null != cachedSAM)
        {
            if(false == MSUtil.Has(cachedSAM.status, MissionStatus.eComplete))
            {
                cachedSAM.status = MSUtil.Inc(cachedSAM.status, MissionStatus.eComplete);
                Singleton<GameMgr>.Instance.sgMgr.SetSavedAttendanceMission(cachedSAM);

                OnChangedAlarm();
            }
        }        
    }

    public void WriteAboutHeroDamage(int curHealth, int maxHealth)
    {
        WriteMissionStageTemplate<StageMissionDamage>(GameEnums.eMissionRecvDamage, (mission) =>
        {
            mission.OnWrite(curHealth, maxHealth);
        });
    }

    /// <summary>
    /// Three templates share one recvType; the cast in each keeps every mission class to its own
    /// writer.
    /// </summary>
    public void WriteAboutUpgrade(GameEnums upgradeType)
    {
        WriteMissionDailyTemplate<DailyMissionUpgradeWeapon>(GameEnums.eMissionRecvUpgrade, (mission) =>
        {
            mission.OnWrite(upgradeType);
        });

        WriteMissionDailyTemplate<DailyMissionUpgradeBoost>(GameEnums.eMissionRecvUpgrade, (mission) =>
        {
            mission.OnWrite(upgradeType);
        });

        WriteMissionDailyTemplate<DailyMissionUpgradeDropItem>(GameEnums.eMissionRecvUpgrade, (mission) =>
        {
            mission.OnWrite(upgradeType);
        });
    }

    /// <summary>
    /// Subscribed in Ready; both values come straight from sgMgr's soft-currency event.
    /// </summary>
    public void WriteAboutChangeSoftCurrency(long softCurrency, long changedValue)
    {
        WriteMissionDailyTemplate<DailyMissionCollectSoftCurrency>(GameEnums.eMissionRecvChangedSoftCurrency, (mission) =>
        {
            mission.OnWrite(softCurrency, changedValue);
        });
    }

    /// <summary>
    /// Sent when another daily mission is paid and when paid ones are reloaded; the mission ID goes
    /// to the complete-daily-missions counter.
    /// </summary>
    public void WriteAboutCompleteDailyMission(int missionID)
    {
        WriteMissionDailyTemplate<DailyMissionComplete>(GameEnums.eMissionRecvCompleteDailyMission, (mission) =>
        {
            mission.OnWrite(missionID);
        });
    }
    #endregion
}
