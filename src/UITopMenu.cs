/*
 * Keeps the top menu's stamina, currency and daily-alarm displays in step with the save manager
 * and the mission manager. OnEnable binds the mission alarm at once and starts a coroutine that
 * waits for the save manager before binding its events, and OnDisable unbinds them all. Each value
 * change rewrites its label and plays that label's UI tweener, and the alarm panel scales in or
 * out depending on whether it is wanted and has text.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UITopMenu : MonoBehaviour 
{
    public GameObject goBtnBack;

    public UISprite spriteStamina;
    public UILabel labelStamina;
    public UISprite spriteSoftCurrency;
    public UILabel labelSoftCurrency;
    public UISprite spriteHardCurrency;
    public UILabel labelHardCurrency;
    /// <summary>
    /// Whether the daily alarm may be shown at all; even when true it stays hidden while the
    /// mission manager returns no text.
    /// </summary>
    public bool isViewAlarm;
    public GameObject goDailyAlarm;
    public UILabel labelDailyAlarm;

    /// <summary>
    /// Last stamina values drawn; both start at 0 and let OnChangedStamina play the tweener only
    /// when a value changes.
    /// </summary>
    public long cachedMaxStamina { get; private set; }
    public long cachedCurStamina { get; private set; }

    void OnEnable()
    {
        // Starts hidden; OnChangedDailyAlarm decides whether it appears.
        goDailyAlarm.SetActive (false);

        if(null!=Singleton<GameMgr>.Instance.missionMgr)
        {
            Singleton<GameMgr>.Instance.missionMgr.onChangedDailyAlarm += OnChangedDailyAlarm;
        }

        StartCoroutine (BindingCoroutine ());
    }

    void OnDisable()
    {
        // Without the game manager there is nothing to unbind.
        if (null == Singleton<GameMgr>.Instance)
            return;

        if(null!=Singleton<GameMgr>.Instance.missionMgr)
        {
            Singleton<GameMgr>.Instance.missionMgr.onChangedDailyAlarm -= OnChangedDailyAlarm;
        }
        // Unbinding works even if the coroutine never got to bind, since removing an absent
        // handler leaves a C# event unchanged.
        if (Singleton<GameMgr>.Instance.sgMgr != null) {
            Singleton<GameMgr>.Instance.sgMgr.onExpirationItem -= OnExpirationItem;
            Singleton<GameMgr>.Instance.sgMgr.onChangedStamina -= OnChangedStamina;
            Singleton<GameMgr>.Instance.sgMgr.onChangedSoftCurrency -= OnChangedSoftCurrency;
            Singleton<GameMgr>.Instance.sgMgr.onChangedHardCurrency -= OnChangedHardCurrency;
        }
    }

    IEnumerator BindingCoroutine()
    {
        // Polls once per frame, so binding still happens when the menu is enabled before sgMgr
        // exists.
        while (Singleton<GameMgr>.Instance.sgMgr == null) {
            yield return null;
        }
        Singleton<GameMgr> .Instance.sgMgr.onExpirationItem += OnExpirationItem;
        Singleton<GameMgr> .Instance.sgMgr.onChangedStamina += OnChangedStamina;
        // Each handler is attached before the matching sgMgr call, so any event that call raises
        // already reaches this menu.
        Singleton<GameMgr>.Instance.sgMgr.OnChangedStamina ();
        Singleton<GameMgr>.Instance.sgMgr.onChangedSoftCurrency += OnChangedSoftCurrency;
        Singleton<GameMgr>.Instance.sgMgr.OnChangedSoftCurrency (0);
        Singleton<GameMgr>.Instance.sgMgr.onChangedHardCurrency += OnChangedHardCurrency;
        Singleton<GameMgr>.Instance.sgMgr.OnChangedHardCurrency (0);
    }

    public void OnChangedStamina(long stamina, long max)
    {
        InvItem staminaUnlimitedItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID (Singleton<GameMgr> .Instance.dataMgr.cachedStaminaULItemID);

        // While the unlimited-stamina item is unexpired, the label shows time left instead of a
        // count; e.g. euts 1000 with now 940 passes 60 to LeftTimeString.
        if (null != staminaUnlimitedItem && staminaUnlimitedItem.euts > GHelper.GetUnixTimestampWithUtc()) {
            long diff = staminaUnlimitedItem.euts - GHelper.GetUnixTimestampWithUtc ();
            string timeString = GHelper.LeftTimeString (diff);
            labelStamina.text =  timeString;
        }
        else
        {
            // E.g. stamina 3 with max 10 shows "3/10".
            labelStamina.text = GHelper.TryStringFormat("{0}/{1}", stamina, max);
        }

        // The text is rewritten on every call, but the tweener plays only when a value differs
        // from the cache; a countdown refresh at an unchanged 3/10 plays nothing.
        if (cachedMaxStamina != max || cachedCurStamina != stamina) {
            GHelper.BeginUITweener (labelStamina.gameObject);

            cachedMaxStamina = max;
            cachedCurStamina = stamina;
        }
    }

    public void OnExpirationItem(string serialKey)
    {
        // The key is not checked; every expiration leads to the same stamina refresh request.
        Singleton<GameMgr>.Instance.sgMgr.OnChangedStamina ();
    }

    public void OnChangedSoftCurrency(long softCurrency, long changedValue)
    {
        labelSoftCurrency.text = GHelper.TryStringFormat("{0}", softCurrency);
        // The tweener plays on every call, even when the amount is unchanged.
        GHelper.BeginUITweener (labelSoftCurrency.gameObject);
    }

    public void OnChangedHardCurrency(long hardCurrency, long changedValue)
    {
        labelHardCurrency.text = GHelper.TryStringFormat ("{0}", hardCurrency);
        GHelper.BeginUITweener (labelHardCurrency.gameObject);
    }

    public void UpdateDailyAlarm(bool isView)
    {
        isViewAlarm = isView;

        // Stores the flag, then applies it at once through the same path the mission event uses.
        OnChangedDailyAlarm ();
    }

    public void OnChangedDailyAlarm()
    {
        if (isViewAlarm) {
            string content = Singleton<GameMgr>.Instance.missionMgr.GetDailyAlarmString ();
            if (!string.IsNullOrEmpty (content)) {
                ViewDailyAlarm (content);
            } else {
                HideDailyAlarm ();
            }
        } else {
            this.HideDailyAlarm ();
        }
    }

    private void ViewDailyAlarm(string content)
    {
        // Stopping any running scale tween first keeps a hide still in progress from deactivating
        // the panel when it completes.
        goDailyAlarm.transform.DOKill ();
        goDailyAlarm.SetActive (true);
        // Restarts from zero, so it grows to full size over 0.8 seconds with OutBack's slight
        // overshoot.
        goDailyAlarm.transform.localScale = Vector3.zero;
        goDailyAlarm.transform.DOScale (1.0f, 0.8f).SetEase (Ease.OutBack);

        labelDailyAlarm.text = content;
    }

    private void HideDailyAlarm()
    {
        // An inactive panel is already hidden, so nothing happens.
        if(goDailyAlarm.activeSelf)
        {
            goDailyAlarm.transform.DOKill();

            // Shrink time scales with the current size: at scale 1 sqrScale is 3/3 = 1, taking 0.5
            // s; at scale 0.5 it is 0.75/3 = 0.25, taking 0.125 s.
            float sqrScale =  goDailyAlarm.transform.localScale.sqrMagnitude / Vector3.one.sqrMagnitude;
            // The panel is deactivated only after the shrink ends.
            goDailyAlarm.transform.DOScale(0.0f, 0.5f*sqrScale).SetEase(Ease.InBack).OnComplete(()=>{
                goDailyAlarm.SetActive(false);
            });
        }
    }
}
