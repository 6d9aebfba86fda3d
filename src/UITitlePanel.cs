/*
 * Drives the title screen from its fade-in to the start button. Ready fades the panel in and, when
 * the fade ends, asks the plugin manager for the country code, whose reply arrives through the
 * handler bound in OnEnable. For "kr" the age mark is shown and any missing agreement is gathered
 * through popups before sign-in; other codes go straight to sign-in. Sign-in either runs at once
 * or, when manual login is saved, waits on the sign-in and offline buttons. A successful sign-in
 * reveals the looping touch-to-start prompt, and the first tap raises onTouchToStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System.Xml;
using System;

public class UITitlePanel : MonoBehaviour
{
    public UIPanel myPanel;
    public UIButton btnTouchToStart;
    public UILabel labelTouchToStart;
    public UIProgressBar barDataLoading;
    public UIButton btnSignIn;
    public UIButton btnOffline;
    public UISprite spriteAge;

    /// <summary>
    /// Set on the first tap, so later taps on the start button raise onTouchToStart no more than
    /// once.
    /// </summary>
    bool isStart = false;

    /// <summary>
    /// Assigned in Ready, and the restore-success popup opens through it, so that popup needs Ready
    /// to have run first.
    /// </summary>
    private UIRootMain cachedRoot;

    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    public event System.Action onTouchToStart = () => { };

    void Awake()
    {
        // Hides every control that the sign-in flow reveals later, so the title starts with none
        // of them on screen.
        btnTouchToStart.gameObject.SetActive(false);
        spriteAge.gameObject.SetActive(false);
        HideSignInButtons();
    }

    public void Ready()
    {
        // Starts fully transparent, so the tween below fades the panel from 0 to 1 over 0.7
        // seconds.
        myPanel.alpha = 0.0f;

        Sequence _seq = DOTween.Sequence();
        _seq.Append(
            DOTween.To(delta => myPanel.alpha = delta, 0.0f, 1.0f, 0.7f).SetEase(Ease.InCirc).SetUpdate(false)
            );
        // The country check starts only after the fade finishes, so the panel is visible before
        // any popup or sign-in step.
        _seq.OnComplete (CheckCountryCode);
        // Passing false keeps the sequence on DOTween's normal update, so it follows
        // Time.timeScale.
        _seq.SetUpdate (false);

        this.cachedRoot = GetComponentInParent<UIRootMain> ();
    }

    void OnEnable()
    {
        // The country-code handler is bound only when the plugin manager exists; without it no
        // reply reaches OnCheckCountryCode.
        if (null != Singleton<GameMgr>.Instance.ralrovoPluginMgr) {
            Singleton<GameMgr>.Instance.ralrovoPluginMgr.onCompleteToCheckCountryCode += OnCheckCountryCode;
        }
        // Removed in OnDisable, or by itself when a restore result arrives.
        Singleton<GameMgr>.Instance.biller.onRestorePurchasesResult += OnRestorePurchaseResult;
    }

    void OnRestorePurchaseResult(bool success)
    {
        // Only a successful restore opens a popup; a failed one just detaches the handler.
        if (success && null != this.gameObject) {
			this.cachedRoot.commonPopup.Open("POPUP_PURCHASE_RESTORE_SUCCESS", null);
        }
        Singleton<GameMgr>.Instance.biller.onRestorePurchasesResult -= OnRestorePurchaseResult;
    }

    void OnDisable()
    {
        // Each unbind is guarded, so OnDisable does nothing for a game manager, plugin manager or
        // biller that is absent.
        if(null!=Singleton<GameMgr>.Instance && null!=Singleton<GameMgr>.Instance.ralrovoPluginMgr)
        {
            Singleton<GameMgr>.Instance.ralrovoPluginMgr.onCompleteToCheckCountryCode -= OnCheckCountryCode;
        }
        if(null!=Singleton<GameMgr>.Instance && null!=Singleton<GameMgr>.Instance.biller)
        {
            Singleton<GameMgr>.Instance.biller.onRestorePurchasesResult -= OnRestorePurchaseResult;
        }
    }

    private void CheckCountryCode()
    {
        // Only starts the check; the result comes back later through onCompleteToCheckCountryCode.
        Singleton<GameMgr>.Instance.ralrovoPluginMgr.BeginCheckCountryCode ();
    }

    private void OnCheckCountryCode(string countryCode)
    {
        // The code is trimmed and lower-cased first, so " KR " matches too; any other code skips
        // the agreements entirely.
        if (!countryCode.Trim ().ToLower ().Equals ("kr")) {
            this.spriteAge.gameObject.SetActive (false);
            this.SignInToService ();
        } else {
            this.spriteAge.gameObject.SetActive (true);
            // Either agreement flag missing sends the player through AgreedTask; with both saved,
            // sign-in follows directly.
            if (!Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus (SavedFlags.eSavedFlagAgreedPerson) || !Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus (SavedFlags.eSavedFlagAgreedUse)) {
                StartCoroutine (this.AgreedTask ());
            } else {
                this.SignInToService ();
            }
        }
    }

    private IEnumerator AgreedTask()
    {
        string strAgreedPersonTitle = string.Empty;
        string strAgreedPersonContent = string.Empty;
        string strAgreedUseTitle = string.Empty;
        string strAgreedUseContent = string.Empty;

        XmlNodeList xnList = null;
        // Waits for the XML load to finish; the callback hands back the AGREED node list.
        yield return StartCoroutine (DataMgr.LoadXmlToNodeList (this, "Xml/agreed", "AGREED", (thisXnList)=>
        {
            xnList = thisXnList;
        }));
        // Each node overwrites all four strings, so with several nodes the last one wins, and with
        // none the strings stay empty.
        foreach (XmlNode xn in xnList)
        {
            strAgreedPersonTitle = xn["AGREED_PERSON_TITLE"].XmlInnerTextOrEmpty();
            strAgreedPersonContent = xn["AGREED_PERSON_CONTENT"].XmlInnerTextOrEmpty();
            strAgreedUseTitle = xn["AGREED_USE_TITLE"].XmlInnerTextOrEmpty();
            strAgreedUseContent = xn["AGREED_USE_CONTENT"].XmlInnerTextOrEmpty();
        }

        Action agreedPersonAction = ()=>
        {
            var root = GetComponentInParent<UIRootMain> ();
            root.agreedPopup.Open (strAgreedPersonTitle, strAgreedPersonContent);
            // The shared popup drops its handlers at each close, so these hear this popup only.
            // Closing the popup quits the game.
            root.agreedPopup.onClose += ()=>
            {
                GameMgr.OnClickQuit();
            };
            root.agreedPopup.onConfirm += ()=>
            {
                Singleton<GameMgr>.Instance.sgMgr.IncSavedStatus(SavedFlags.eSavedFlagAgreedPerson);
                this.SignInToService ();
            };
        };

        // The use agreement comes first; confirming it saves its flag and chains into the person
        // agreement, whose confirm saves the second flag and signs in.
        Action agreedUseAction = ()=>
        {
            var root = GetComponentInParent<UIRootMain> ();
            root.agreedPopup.Open (strAgreedUseTitle, strAgreedUseContent);
            root.agreedPopup.onClose += ()=>
            {
                GameMgr.OnClickQuit();
            };
            root.agreedPopup.onConfirm += ()=>
            {
                Singleton<GameMgr>.Instance.sgMgr.IncSavedStatus(SavedFlags.eSavedFlagAgreedUse);

                agreedPersonAction.Invoke();
            };
        };

        // The flags are read again after the load, so only the popups whose flags are still
        // unsaved are shown.
        if(!Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagAgreedUse))
        {
            agreedUseAction.Invoke();
        }
        else if(!Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagAgreedPerson))
        {
            agreedPersonAction.Invoke ();
        }
        else
        {
            SignInToService ();
        }
    }

    private void ViewTouchToStart()
    {
        btnTouchToStart.gameObject.SetActive(true);

        // Pulses the label between transparent and opaque, one second each way; a loop count of -1
        // repeats it until the tween is killed.
        DOTween.To(delta=>labelTouchToStart.alpha= delta, 0.0f, 1.0f, 1.0f).
            SetEase(Ease.OutQuart).
                SetLoops(-1, LoopType.Yoyo);
    }

    public void OnTouchToStart()
    {
        if (isStart)
            return;
        isStart = true;

        // A tap raises the same event as the offline choice, so both move the game on the same
        // way.
        OnClickOffline ();
    }

    public void OnClickOffline()
    {
        if (null != onTouchToStart) {
            onTouchToStart();
        }
    }

    void ViewSignInAndOffline()
    {
        btnSignIn.gameObject.SetActive(true);
        btnOffline.gameObject.SetActive(true);
    }

    private void HideSignInButtons()
    {
        btnSignIn.gameObject.SetActive (false);
        btnOffline.gameObject. SetActive (false);
    }

    private void SignInToService()
    {
        this.SignInToGooglePlayGameService ();
    }

    private void SignInToGooglePlayGameService()
    {
        // With manual login saved, the player chooses between sign-in and offline; otherwise
        // sign-in runs at once.
        if (Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagManualLogin)) {
            ViewSignInAndOffline();
        }
        else
        {
            OnClickSignInToGooglePlayGameService();
        }
    }

    private void SignInToGameCenter()
    {
        HideSignInButtons();

        var root = GetComponentInParent<UIRootMain> ();
        Singleton<GameMgr>.Instance.gameSigner.SignIn((success) => {
            if(success)
            {
                if(null == root || null == root.gameObject)
                    return;
                Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(root.WhenCloudSyncConflict);
            }
        });
        root.wallPanel.LockWithAnim ();
        DOVirtual.DelayedCall (5.0f, () => {
            root.wallPanel.UnlockWithAnim();

            ViewTouchToStart();
        });
    }

    public void OnClickSignInToGooglePlayGameService()
    {
        var root = GetComponentInParent<UIRootMain> ();
        // The wall is locked for the sign-in and unlocked in the callback, whichever way the
        // sign-in ends.
        root.wallPanel.LockWithAnim ();
        HideSignInButtons();
        Singleton<GameMgr>.Instance.gameSigner.SignIn((success)=>{
            root.wallPanel.UnlockWithAnim ();
            if (success) {
                ViewTouchToStart();
                // Touch to start appears before the cloud sync is requested; sync conflicts are
                // passed to root.WhenCloudSyncConflict.
                Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(root.WhenCloudSyncConflict);
            } else {
                root.commonPopup.Open("POPUP_TITLE_LOGIN_FAIL", null);
                // The popup drops it at its close, so it hears this failure's popup only.
                root.commonPopup.onOK += ViewSignInAndOffline;
            }
        });
    }
}
