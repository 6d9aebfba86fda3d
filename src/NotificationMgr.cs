/*
 * Keeps a local notification scheduled for when stamina will be full, through an Android notifier.
 * Ready clears any pending one, subscribes to stamina changes and fires one change at once to
 * schedule from current values. Each later change reschedules or cancels the notification. Sending
 * happens only when the push flag is saved.
 */
using UnityEngine;

public class NotificationMgr : MonoBehaviour
{
    LocalNotifierImpl _impl;
    /// <summary>
    /// Set on any send and cleared on any cancel; used to skip cancelling when nothing was sent.
    /// </summary>
    bool hasStaminaFullNotification;

    public void Ready()
    {
        _impl = new LocalNotifierAndroid();
        _impl.CancelNotification(GCVs.NOTIID_WHEN_STAMINA_IS_FULL);

        Singleton<GameMgr>.Instance.sgMgr.onChangedStamina += OnStaminaFullNotification;
        Singleton<GameMgr>.Instance.sgMgr.OnChangedStamina();
    }

    public void SendNotification(int notiID, long delay, string title, string message)
    {
        if (Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagPush))
        {
            hasStaminaFullNotification = true;
            _impl.SendNotification(notiID, delay, title, message, default(Color32), true, true, true, string.Empty);
        }
    }

    public void CancelNotification(int notiID)
    {
        hasStaminaFullNotification = false;
        _impl.CancelNotification(notiID);
    }

    void OnStaminaFullNotification(long stamina, long maxStamina)
    {
        if (null == Singleton<GameMgr>.Instance)
        {
            return;
        }

        // In seconds, per the one-hour check: e.g. 4 missing points at 1200 each gives 4800,
        // scheduling the notice 4810 ahead; 2 points gives 2400 and cancels instead.
        long lackStamina = maxStamina - stamina;
        long fullChargeTime = lackStamina * Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargeTime;

        // 가득 차기까지 1시간 미만이면 알림을 보내지 않는다
        if (3600L > fullChargeTime)
        {
            if (hasStaminaFullNotification)
            {
                CancelNotification(GCVs.NOTIID_WHEN_STAMINA_IS_FULL);
            }
            return;
        }

        string title = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog("LocalNotiTitle1");
        string message = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog("LocalNotiMSG1");

        SendNotification(GCVs.NOTIID_WHEN_STAMINA_IS_FULL, fullChargeTime + 10L, title, message);
    }

    public void TestNotification(int delay)
    {
        string title = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog("LocalNotiTitle1");
        string message = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog("LocalNotiMSG1");

        SendNotification(GCVs.NOTIID_WHEN_STAMINA_IS_FULL, delay, title, message);
    }

    /// <summary>
    /// Called after the push setting changes: with push on, it replays a stamina change to
    /// reschedule; otherwise it cancels.
    /// </summary>
    public void Refresh()
    {
        if (Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagPush))
        {
            Singleton<GameMgr>.Instance.sgMgr.OnChangedStamina();
        }
        else
        {
            CancelNotification(GCVs.NOTIID_WHEN_STAMINA_IS_FULL);
        }
    }
}
