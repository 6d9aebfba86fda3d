/*
 * Shows the end-of-stage result screen each time the panel is enabled. OnEnable drives a fixed
 * order: fill the labels, build one DOTween sequence that reveals the currency labels and then the
 * stars of newly completed missions, set the tip, report achievements and score, queue follow-up
 * popups and open the first one. It reads everything from GameMgr's resultMgr and stops at once if
 * that is null. Queued popups run one at a time, because every task subscribes OpenTasks to the
 * common popup's onFinish. Short notification alarms are pushed two seconds after enabling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class UIResultPanel : MonoBehaviour
{
    public UIStageClearElements stageClearElements;
    public UIMissionField[] missionFields;
    public UITipElements tipElements;
    public UILabel labelDebug;

    /// <summary>
    /// Queue of popup openers, filled by PushTasks and drained from the front by OpenTasks. Each
    /// entry is removed before it runs, so when its popup finishes and calls OpenTasks again, the
    /// next entry is taken.
    /// </summary>
    public List<Action> popupTasks = new List<Action>();

    /// <summary>
    /// Runs on every showing of the panel. Setting the viewed flag here is what makes
    /// UIRootMain.MainMode send later entries to the empty screen instead of this one.
    /// </summary>
    void OnEnable()
    {
        if(null == Singleton<GameMgr>.Instance.resultMgr)
        {
            return;
        }
        // Cleared so that popups queued on an earlier showing but never opened are not replayed.
        popupTasks.Clear();

        Singleton<GameMgr>.Instance.resultMgr.IncludeFlag(ResultFlags.eResultFlagViewed);
        UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
        mainRoot.uiTopMenu.UpdateDailyAlarm(true);
        mainRoot.uiBottomMenu.MenuDown();
        // The back action sends OnClick to the empty-screen button. It is passed as both callbacks
        // of navi.Push, keyed by this object's instance ID.
        Action backAction = delegate()
        {
            mainRoot.goBtnEmpty.SendMessage("OnClick");
        };
        mainRoot.navi.Push(gameObject.GetInstanceID(), backAction, backAction);
        SettingClearInfo();
        UIReadyPanel.SettingMissionFields(missionFields, Singleton<GameMgr>.Instance.resultMgr.stagePty);

        // Both design methods append to this one sequence, so the mission stars start only after
        // the last currency label has finished.
        Sequence totalSeq = DOTween.Sequence();
        totalSeq = BeginDesignClearInfo(totalSeq);
        totalSeq = BeginDesignMissionStar(totalSeq);
        SettingTipInfo();
        SettingDebugInfo();
        AchievementAndLeaderBoard();
        // PushTasks must run before OpenTasks, which opens only the first queued popup. The rest
        // follow through onFinish.
        PushTasks();
        OpenTasks();

        // If the GameObject is deactivated within the two seconds, Unity stops the coroutine and
        // no alarms are pushed.
        StartCoroutine(DelayCallback());
        // Conflicts found during the cloud sync are handled by UIRootMain.WhenCloudSyncConflict.
        Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(mainRoot.WhenCloudSyncConflict);
    }

    IEnumerator DelayCallback()
    {
        yield return new WaitForSeconds(2.0f);
        PushShortAlarm();
    }

    /// <summary>
    /// The title depends only on the success flag. Each row shows one source, and the two totals
    /// add the three sources as long values. For example, earned 120, clear bonus 50 and buff bonus
    /// 30 EXP give a result EXP of 200.
    /// </summary>
    public void SettingClearInfo()
    {
        if(Singleton<GameMgr>.Instance.resultMgr.HasFlag(ResultFlags.eResultFlagSuccess))
        {
            stageClearElements.labelResultTitle.text = Singleton<GameMgr>.Instance.dataMgr.GetLang("Stage_Clear_Success");
        }
        else
        {
            stageClearElements.labelResultTitle.text = Singleton<GameMgr>.Instance.dataMgr.GetLang("Stage_Clear_Failure");
        }

        stageClearElements.labelEarnedEXP.text = GHelper.TryStringFormat("{0}"
            , Singleton<GameMgr>.Instance.resultMgr.earnedEXP.GetValue());
        stageClearElements.labelEarnedBill.text = GHelper.TryStringFormat("{0}"
            , Singleton<GameMgr>.Instance.resultMgr.earnedSoftCurrency.GetValue());

        stageClearElements.labelClearBonusEXP.text = GHelper.TryStringFormat("{0}"
            , Singleton<GameMgr>.Instance.resultMgr.clearBonusEXP.GetValue());
        stageClearElements.labelClearBonusBill.text = GHelper.TryStringFormat("{0}"
            , Singleton<GameMgr>.Instance.resultMgr.clearBonusSoftCurrency.GetValue());
        stageClearElements.labelBuffBonusEXP.text = GHelper.TryStringFormat("{0}"
            , Singleton<GameMgr>.Instance.resultMgr.buffBonusEXP.GetValue());
        stageClearElements.labelBuffBonusBill.text = GHelper.TryStringFormat("{0}"
            , Singleton<GameMgr>.Instance.resultMgr.buffBonusSoftCurrency.GetValue());

        long resultEXP = Singleton<GameMgr>.Instance.resultMgr.earnedEXP.GetValue();
        resultEXP += Singleton<GameMgr>.Instance.resultMgr.clearBonusEXP.GetValue();
        resultEXP += Singleton<GameMgr>.Instance.resultMgr.buffBonusEXP.GetValue();
        stageClearElements.labelResultEXP.text = GHelper.TryStringFormat("{0}", resultEXP);

        long resultSoftCurrency = Singleton<GameMgr>.Instance.resultMgr.earnedSoftCurrency.GetValue();
        resultSoftCurrency += Singleton<GameMgr>.Instance.resultMgr.clearBonusSoftCurrency.GetValue();
        resultSoftCurrency += Singleton<GameMgr>.Instance.resultMgr.buffBonusSoftCurrency.GetValue();
        stageClearElements.labelResultBill.text = GHelper.TryStringFormat("{0}", resultSoftCurrency);
    }

    /// <summary>
    /// Hides the eight labels, then appends one reveal per label so they appear one after another.
    /// Each reveal fades alpha from 0 to 1 while the scale bounces from 3 down to 1. The two totals
    /// also shake.
    /// </summary>
    public Sequence BeginDesignClearInfo(Sequence totalSequence)
    {
        float viewTime = 0.3f;
            
        // For shaking labels, vt is 0.8 × 0.3 = 0.24 s. The shake starts at 0.09 s and lasts the
        // full 0.3 s, so that step ends at 0.39 s. The whole chain is 6 × 0.3 + 2 × 0.39 = 2.58 s.
        Func<UILabel, bool, Sequence> CreateSQT = delegate(UILabel label, bool isShaking)
        {
            float vt = viewTime;
            if(isShaking)
            {
                vt *= 0.8f;
            }

            Sequence sqt = DOTween.Sequence();
            sqt.Append(DOTween.To(x => label.alpha = x, 0.0f, 1.0f, vt));
            sqt.Insert(0.0f, DOTween.To(x => label.transform.localScale = Vector3.one * x, 3.0f, 1.0f, vt).SetEase(Ease.OutBounce));
            if (isShaking)
            {
                sqt.Insert(viewTime * 0.3f, label.transform.DOShakePosition(viewTime, 20.0f, 30, 90.0f, false));
            }
            return sqt;
        };

        // Hidden up front. Without this, each label would sit at full alpha until its own tween in
        // the chain begins.
        stageClearElements.labelEarnedEXP.alpha = 0.0f;
        stageClearElements.labelEarnedBill.alpha = 0.0f;
        stageClearElements.labelClearBonusEXP.alpha = 0.0f;
        stageClearElements.labelClearBonusBill.alpha = 0.0f;
        stageClearElements.labelBuffBonusEXP.alpha = 0.0f;
        stageClearElements.labelBuffBonusBill.alpha = 0.0f;
        stageClearElements.labelResultEXP.alpha = 0.0f;
        stageClearElements.labelResultBill.alpha = 0.0f;

        totalSequence.Append(CreateSQT(stageClearElements.labelEarnedEXP, false));
        totalSequence.Append(CreateSQT(stageClearElements.labelEarnedBill, false));
        totalSequence.Append(CreateSQT(stageClearElements.labelClearBonusEXP, false));
        totalSequence.Append(CreateSQT(stageClearElements.labelClearBonusBill, false));
        totalSequence.Append(CreateSQT(stageClearElements.labelBuffBonusEXP, false));
        totalSequence.Append(CreateSQT(stageClearElements.labelBuffBonusBill, false));
        totalSequence.Append(CreateSQT(stageClearElements.labelResultEXP, true));
        totalSequence.Append(CreateSQT(stageClearElements.labelResultBill, true));

        return totalSequence;
    }

    /// <summary>
    /// Each field is matched by missionID against resultMgr.newCompleteMissionIDs. Unmatched fields
    /// get star alpha 1 at once. Matched stars are hidden, and a 0.6 s step is appended for each:
    /// alpha from 0.5 to 1 and scale from 8 to 1 together over 0.3 s, then a 0.3 s rotation shake.
    /// With two new missions, the stars add 1.2 s after the labels.
    /// </summary>
    public Sequence BeginDesignMissionStar(Sequence totalSequence)
    {
        float viewTime = 0.3f;

        for(int inx = 0; inx < missionFields.Length; ++inx)
        {
            UIMissionField mf = missionFields[inx];
            int cmInx = Singleton<GameMgr>.Instance.resultMgr.newCompleteMissionIDs.FindIndex(
                delegate(CompleteMission cm)
                {
                    return (cm.missionID == mf.missionID);
                }
                );
            // FindIndex returns -1 when no match exists.
            if(0 > cmInx)
            {
                mf.spriteStar.alpha = 1.0f;
                continue;
            }
            mf.spriteStar.alpha = 0.0f;
        
            Sequence sqt = DOTween.Sequence();
            sqt.Append(DOTween.To(x => mf.spriteStar.alpha = x, 0.5f, 1.0f, viewTime));
            sqt.Insert(0.0f, DOTween.To(x => mf.spriteStar.transform.localScale = Vector3.one * x, 8.0f, 1.0f, viewTime));
            sqt.Append(mf.spriteStar.transform.DOShakeRotation(viewTime, 30.0f, 10, 90.0f));
            totalSequence.Append(sqt);
        }

        return totalSequence;
    }

    public void SettingDebugInfo()
    {
        labelDebug.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks a random entry with MT19937.Range, bounded by the pack's count. With an empty pack the
    /// fallback key "no tip" is used instead. Either way the label shows GetLang's result for the
    /// key, so the entries are treated as language keys.
    /// </summary>
    public void SettingTipInfo()
    {
        string tipLang = "no tip";
        if(0 < Singleton<GameMgr>.Instance.dataMgr.resultTipPack.Count)
        {
            int tipIndex = MT19937.Range(0, Singleton<GameMgr>.Instance.dataMgr.resultTipPack.Count);
            tipLang = Singleton<GameMgr>.Instance.dataMgr.resultTipPack[tipIndex];
        }

        tipElements.labelTip.text = Singleton<GameMgr>.Instance.dataMgr.GetLang(tipLang);
    }

    /// <summary>
    /// Does nothing on an empty queue, which ends the popup chain.
    /// </summary>
    public void OpenTasks()
    {
        if(0 >= popupTasks.Count)
        {
            return;
        }

        Action openTask = popupTasks[0];
        popupTasks.RemoveAt(0);
        openTask();
    }

    /// <summary>
    /// Queues up to three popups, in this order: rating request, level-up reward, weapon buy or
    /// upgrade advice. None is opened here.
    /// </summary>
    public void PushTasks()
    {
        // Set only after a success, and only while rateItDeniedCount is 0 or 1. At 0 the
        // stage-clear count must reach rateItFirstCount, at 1 it must reach rateItSecondCount. For
        // example, with one denial, rateItSecondCount 20 and 25 clears, the popup is queued. After
        // two denials it never is.
        bool firstRatingCheck = false;
        if(Singleton<GameMgr>.Instance.resultMgr.HasFlag(ResultFlags.eResultFlagSuccess))
        {
            if(0 <= Singleton<GameMgr>.Instance.sgMgr.rateItDeniedCount
                && 2 > Singleton<GameMgr>.Instance.sgMgr.rateItDeniedCount)
            {
                if(0 == Singleton<GameMgr>.Instance.sgMgr.rateItDeniedCount
                    && Singleton<GameMgr>.Instance.dataMgr.conf.rateItFirstCount <= Singleton<GameMgr>.Instance.sgMgr.CountStageClear())
                {
                    firstRatingCheck = true;
                }
                else if(1 == Singleton<GameMgr>.Instance.sgMgr.rateItDeniedCount
                    && Singleton<GameMgr>.Instance.dataMgr.conf.rateItSecondCount <= Singleton<GameMgr>.Instance.sgMgr.CountStageClear())
                {
                    firstRatingCheck = true;
                }
            }
        }

        if(firstRatingCheck)
        {
            UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
            popupTasks.Add(delegate()
            {
                mainRoot.commonPopup.Open("POPUP_RATING");
                // Closing counts as a denial through DeniedRateThisGame(1). Confirming records the
                // rating and calls GameMgr.OpenRateIt.
                mainRoot.commonPopup.onClose += delegate()
                {
                    Singleton<GameMgr>.Instance.sgMgr.DeniedRateThisGame(1);
                };
                mainRoot.commonPopup.onConfirm += delegate()
                {
                    Singleton<GameMgr>.Instance.sgMgr.HaveRatedThisGame();
                    GameMgr.OpenRateIt();
                };
                mainRoot.commonPopup.onFinish += OpenTasks;
            });
        }


        if(0 < Singleton<GameMgr>.Instance.resultMgr.levelUpCount)
        {
            UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
            popupTasks.Add(delegate()
            {
                // The second argument is a callback, so WhenReward runs only when the popup
                // invokes it, reading levelUpRewardSoftCurrency at that moment.
                mainRoot.commonPopup.Open("POPUP_LEVELUP"
                    , delegate(){ return mainRoot.commonPopup.WhenReward(Singleton<GameMgr>.Instance.resultMgr.levelUpRewardSoftCurrency, GameEnums.eSoftCurrency); });
                mainRoot.commonPopup.onFinish += OpenTasks;
            });
        }

        // Shown on every stageFailureTipCount-th failure. With a count of 3, failures 3, 6 and 9
        // qualify. The outer check that the config is above zero also keeps the modulo from
        // dividing by zero.
        if(0 < Singleton<GameMgr>.Instance.dataMgr.conf.stageFailureTipCount)
        {
            if(0 < Singleton<GameMgr>.Instance.resultMgr.stageFailureCount)
            {
                if(0 == Singleton<GameMgr>.Instance.resultMgr.stageFailureCount
                    % Singleton<GameMgr>.Instance.dataMgr.conf.stageFailureTipCount)
                {
                    UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
                    // The recommended weapon of the stage is not owned, so a buy popup is queued.
                    // Confirming opens the primary weapon panel.
                    if(null == Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(Singleton<GameMgr>.Instance.resultMgr.stagePty.recommendWeaponID))
                    {
                        popupTasks.Add(delegate()
                        {
                            mainRoot.commonPopup.Open("POPUP_WEAPONBUY");
                            mainRoot.commonPopup.onConfirm += mainRoot.weaponPanel.OnClickPrimaryWeapon;
                            mainRoot.commonPopup.onFinish += OpenTasks;
                        });
                    }
                    else
                    {
                        // Otherwise an upgrade popup is queued, but only when a primary weapon is
                        // equipped, found by its key, and below its maximum level. The returns
                        // leave PushTasks entirely. Nothing is queued after this block, so no
                        // other popup is dropped.
                        string slotSK = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot(GameEnums.eSlotRangePrimary);
                        if(!string.IsNullOrEmpty(slotSK))
                        {
                            InvItem invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK(slotSK);
                            if(null == invItem)
                            {
                                return;
                            }
                            if(invItem.lv >= Singleton<GameMgr>.Instance.dataMgr.GetWeaponMaxLv(invItem.id))
                            {
                                return;
                            }

                            popupTasks.Add(delegate()
                            {
                                mainRoot.commonPopup.Open("POPUP_UPGRADE");
                                mainRoot.commonPopup.onConfirm += mainRoot.weaponPanel.OnClickPrimaryWeapon;
                                mainRoot.commonPopup.onFinish += OpenTasks;
                            });
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Reports hero EXP as the leaderboard score on every showing, whether or not the stage was
    /// won. The cleared episode is recorded only on success with stage data. The count of newly
    /// completed missions is reported as acquired stars, and a level-up reports the current hero
    /// level.
    /// </summary>
    public void AchievementAndLeaderBoard()
    {
        Singleton<GameMgr>.Instance.gameSigner.ReportScore(Singleton<GameMgr>.Instance.sgMgr.heroEXP, "LEADERBOARD_ID_PLACEHOLDER", null);

        if(Singleton<GameMgr>.Instance.resultMgr.HasFlag(ResultFlags.eResultFlagSuccess)
            && null != Singleton<GameMgr>.Instance.resultMgr.stagePty)
        {
            StageProperty prop = Singleton<GameMgr>.Instance.resultMgr.stagePty;
            Singleton<GameMgr>.Instance.achieveKeeper.ClearedEpisode(prop.epID, prop.stageID);
        }

        if(0 < Singleton<GameMgr>.Instance.resultMgr.newCompleteMissionIDs.Count)
        {
            Singleton<GameMgr>.Instance.achieveKeeper.AcquiredStar(Singleton<GameMgr>.Instance.resultMgr.newCompleteMissionIDs.Count);
        }

        if(0 < Singleton<GameMgr>.Instance.resultMgr.levelUpCount)
        {
            Singleton<GameMgr>.Instance.achieveKeeper.LevelUp(Singleton<GameMgr>.Instance.sgMgr.heroLv);
        }
    }

    /// <summary>
    /// Checks five conditions and raises a short alarm for each that holds: a promotion pack, newly
    /// unlocked items, auto play, daily attendance and daily missions.
    /// </summary>
    public void PushShortAlarm()
    {
        UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
        if(Singleton<GameMgr>.Instance.promotionMgr.UpdatePromotionPack(Singleton<GameMgr>.Instance.sgMgr.cachedHighStageID))
        {
            mainRoot.notificationPanel.PushNotification("SHORT_ALARM_PACKAGE");
        }

        // beginTotalStar is the star total kept in resultMgr, and endTotalStar is the current
        // count of completed missions. A larger end means stars were gained.
        int beginTotalStar = Singleton<GameMgr>.Instance.resultMgr.beginTotalStar;
        int endTotalStar = Singleton<GameMgr>.Instance.sgMgr.CountCompletionMission();
        if(beginTotalStar < endTotalStar)
        {
            int unlockWeaponCount = 0;
            // Counts items whose reqStar lies above beginTotalStar and at most endTotalStar. For
            // example, with begin 10 and end 13, reqStar 12 counts, while 10 and 14 do not. Items
            // of unknown type, types outside the gun and melee ranges, and a reqStar of zero or
            // less are skipped.
            Singleton<GameMgr>.Instance.dataMgr.ForEachItemPack(delegate(ItemData itemData)
                {
                    GameEnums goodsType = Singleton<GameMgr>.Instance.dataMgr.GetWeaponType(itemData);
                    if(GameEnums.eUnkown == goodsType)
                    {
                        return;
                    }

                    int tempReqStar = 0;
                    if(GameEnums.eGunBegin < goodsType
                        && goodsType < GameEnums.eGunEnd)
                    {
                        WeaponRangeData weaponData = itemData as WeaponRangeData;
                        tempReqStar = weaponData.reqStar;
                    }
                    else if(GameEnums.eGunBegin < goodsType
                        && goodsType < GameEnums.eGunEnd)
                    {
                        WeaponRangeData weaponData = itemData as WeaponRangeData;
                        tempReqStar = weaponData.reqStar;
                    }
                    else if(GameEnums.eMeleeBegin < goodsType
                        && goodsType < GameEnums.eMeleeEnd)
                    {
                        WeaponMeleeData weaponData = itemData as WeaponMeleeData;
                        tempReqStar = weaponData.reqStar;
                    }

                    if(0 >= tempReqStar)
                    {
                        return;
                    }

                    if(endTotalStar < tempReqStar
                        || tempReqStar <= beginTotalStar)
                    {
                        return;
                    }

                    ++unlockWeaponCount;
                });

            if(0 < unlockWeaponCount)
            {
                mainRoot.notificationPanel.PushNotification("SHORT_ALARM_UNLOCK_ITEM");
            }
        }

        // Needs stars gained in this result and at least three missions completed according to
        // missionMgr.
        if(beginTotalStar < endTotalStar
            && 3 <= Singleton<GameMgr>.Instance.missionMgr.CountCompletedMission())
        {
            mainRoot.notificationPanel.PushNotification("SHORT_ALARM_AUTO_PLAY");
        }

        // Fires only on the change: attendance was incomplete by resultMgr's record and is
        // complete now.
        if(!Singleton<GameMgr>.Instance.resultMgr.isAttendanceCompletion
            && Singleton<GameMgr>.Instance.missionMgr.IsAttendanceCompletion())
        {
            mainRoot.notificationPanel.PushNotification("SHORT_ALARM_DAILY_ATTEND");
        }

        if(0 < Singleton<GameMgr>.Instance.missionMgr.dailyNumDuringStagePlay)
        {
            mainRoot.notificationPanel.OnShortDailyMissionAlarm();
        }
    }

    /// <summary>
    /// Navigation is done by sending OnClick to UIRootMain's button objects.
    /// </summary>
    public void OnClickBackToMap()
    {
        UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
        mainRoot.goBtnMap.SendMessage("OnClick");
    }

    public void OnClickMoreBonus()
    {
        UIRootMain mainRoot = GetComponentInParent<UIRootMain>();
        mainRoot.shopPanel.OpenByCategory(mainRoot.shopPanel.STR_BUFF_TYPE);
    }

    /// <summary>
    /// Re-applies the language-dependent text. The tip is picked at random again, so it may change
    /// to a different one.
    /// </summary>
    public void OnChangedLang()
    {
        UIReadyPanel.SettingMissionFields(missionFields, Singleton<GameMgr>.Instance.resultMgr.stagePty);
        SettingTipInfo();
    }
}
