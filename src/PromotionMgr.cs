/*
 * Keeps one promotion pack on show at a time and stores the choice in the saved record from sgMgr.
 * Ready loads that record, or creates and saves an empty one, and the other methods read it, so
 * Ready comes first. UpdatePromotionPack does nothing while the current pack's end time is still
 * ahead. Otherwise it filters all promotion packs by stage range, purchase history and same-grade
 * cooldown, then picks one at random and saves its end time. The view methods report the pack
 * until that end time passes, and a purchase ends the exposure early and removes the pack from
 * later picks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PromotionMgr : MonoBehaviour
{
    public SavedPromotionData cachedSpd { get; private set; }
    public PromotionPack cachedPromotionPack { get; private set; }

    public void Ready()
    {
        // 캐시된 프로모션 패키지 가져옴.
        cachedSpd = Singleton<GameMgr>.Instance.sgMgr.GetSavedPromotionPack();

        // 프로모션 패키지 없다면 새로 등록.
        if (null == cachedSpd)
        {
            // An ID of -1 means no pack is on show; Ready and UpdatePromotionPack load a pack only
            // for positive IDs.
            cachedSpd = new SavedPromotionData();
            cachedSpd.exposureItemID = -1;
            cachedSpd.exposureTime = 0;
            Singleton<GameMgr>.Instance.sgMgr.SetSavedPromotionData(cachedSpd);
        }

        // 캐시된 프로모션 패키지 있으면 가져옴.
        if (0 < cachedSpd.exposureItemID)
        {
            cachedPromotionPack = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<PromotionPack>(cachedSpd.exposureItemID);
        }
    }

    public bool UpdatePromotionPack(int thatStageID)
    {
        long currentTime = GHelper.GetUnixTimestampWithUtc();

        PromotionPack curPromotionPack = null;
        if (null != cachedSpd &&
            0 < cachedSpd.exposureItemID)
        {
            // The current pack is loaded so the filter below can compare grades; the early return
            // that follows keeps it on show while its stored end time is still ahead.
            curPromotionPack = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<PromotionPack>(cachedSpd.exposureItemID);
            // 노출시간이 있으면 안뜨도록.
            if (currentTime < cachedSpd.exposureTime) return false;
        }

        List<PromotionPack> promotionPackList = null;
        Singleton<GameMgr>.Instance.dataMgr.ForeachPromotionPack((PromotionPack innerPromotionPack) =>
        {
            // 순간 프로모션 팩 인지 확인.
            if (!innerPromotionPack.HasProperty(GameEnums.ePromotionMainPack)) return;
            // 스테이지 제한을 확인.
            if (thatStageID < innerPromotionPack.minStageID) return;
            if (thatStageID > innerPromotionPack.maxStageID) return;
            // 구매목록에 있는지 확인
            if (null != cachedSpd)
            {
                for (int i = 0; i < cachedSpd.purcharseList.Count; ++i)
                {
                    if (innerPromotionPack.id == cachedSpd.purcharseList[i])
                    {
                        return;
                    }
                }
            }
            // 같은 등급의 기존 패키지가 노출 중인지 확인.
            if (null != curPromotionPack &&
                curPromotionPack.grade == innerPromotionPack.grade)
            {
                // The stored end time plus this candidate's exposurePeriod gives a same-grade
                // cooldown: if the last exposure ended at 1000 and exposurePeriod is 500, packs of
                // that grade are skipped until 1500.
                long exposureExpirationDate = cachedSpd.exposureTime + innerPromotionPack.exposurePeriod;
                if (currentTime < exposureExpirationDate)
                {
                    return;
                }
            }

            // The list is created only when a pack passes, so it stays null if none does; the
            // check after the loop treats null and empty alike.
            if (null == promotionPackList)
            {
                promotionPackList = new List<PromotionPack>();
            }
            promotionPackList.Add(innerPromotionPack);
        });

        // 선택된 프로모션 팩이 없는경우.
        if (null == promotionPackList ||
            0 >= promotionPackList.Count) 
        {
            return false;
        }

        // 프로모션 팩 선택.
        cachedPromotionPack = promotionPackList[MT19937.Range(0, promotionPackList.Count)];
        cachedSpd.exposureItemID = cachedPromotionPack.id;
        // exposureTime holds the end of the new exposure, not its length: now 1000 plus the pack's
        // exposureTime 600 stores 1600.
        cachedSpd.exposureTime = cachedPromotionPack.exposureTime + currentTime;
        Singleton<GameMgr>.Instance.sgMgr.SetSavedPromotionData(cachedSpd);
        // Increments a temporary status through slMgr for the newly chosen pack.
        Singleton<GameMgr>.Instance.slMgr.IncTempStatus(TempStatus.eTempHasAlarmPromotionPack);

        return true;
    }

    // 프로모션 팩 이미지를 준다. 없으면 빈문자열.
    public string TryViewPackageName()
    {
        if (null == cachedSpd) return string.Empty;
        // Strictly earlier, so the stored end second itself still counts as on show.
        if (cachedSpd.exposureTime < GHelper.GetUnixTimestampWithUtc()) return string.Empty;
        if (null == cachedPromotionPack) return string.Empty;

        return cachedPromotionPack.img;
    }

    // itemID가 현재 프로모션 팩 인지 확인한다.
    public bool IsViewPromotionPackage(int itemID)
    {
        if (null == cachedSpd) return false;
        if (cachedSpd.exposureItemID != itemID) return false;
        if (cachedSpd.exposureTime < GHelper.GetUnixTimestampWithUtc()) return false;

        return true;
    }

    public void BoughtPromotionPackage(int itemID)
    {
        if (null == cachedSpd) return;

        // A pack already in the purchase list changes nothing and is not saved again.
        if (!cachedSpd.purcharseList.Exists(
            (int packageItemID) => { return itemID == packageItemID; }))
        {
            // Moving the end time one second into the past ends the exposure at once, so the view
            // methods stop reporting it and the next UpdatePromotionPack may choose again.
            cachedSpd.exposureTime = GHelper.GetUnixTimestampWithUtc() - 1;
            cachedSpd.purcharseList.Add(itemID);
            Singleton<GameMgr>.Instance.sgMgr.SetSavedPromotionData(cachedSpd);
        }
    }
}
