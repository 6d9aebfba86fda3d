/*
 * Shows a scrolling credits popup with one OK button. Open locks the wall panel, registers a
 * back-key handler with a parent NavigationRig, stretches the frame open, then fades the button
 * in; OK and the back key both go through QuitPopup, which fades the button, shrinks the frame,
 * deactivates the object and then calls onOK. popupState gates both paths so one open or close
 * runs at a time, and the bottom banner is shown only while the object is enabled.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class UICreditPopupPanel : MonoBehaviour
{
    public UIScrollView scrollView;
    /// <summary>
    /// Starts as an empty delegate, so raising it needs no null check even with no subscribers.
    /// </summary>
    public event Action onOK = delegate () { };
    public UIWallPanel wallPanel;
    public UISprite spriteFrame;
    public UISprite spriteBtnOK;
    public UIButton btnOK;

    Sequence openSequence;

    CommonPopupState popupState;

    void OnEnable()
    {
        GameMgr.Instance.adMgr.ShowBottomBanner();
    }
    void OnDisable()
    {
        GameMgr.Instance.adMgr.HideBottomBanner();
    }
    public bool Open()
    {
        // The state stays eOpening for the whole time the popup is shown, so a second Open is
        // refused with false until a close has finished.
        if (CommonPopupState.eNone != popupState)
            return false;
        
        wallPanel.LockPanel();
        gameObject.SetActive(true);
        popupState = CommonPopupState.eOpening;
        btnOK.gameObject.SetActive(true);
        spriteFrame.transform.position = Vector3.zero;

        NavigationRig nav = GetComponentInParent<NavigationRig>();
        if (null != nav)
        {
            nav.Push(gameObject.GetInstanceID(), OnBackKey, null);
        }
        
        spriteBtnOK.alpha = 0;
        // The frame starts with X scale 0 and widens to 1 over 0.13 s, and the button stays
        // transparent until that ends.
        spriteFrame.transform.localScale = new Vector3(0, 1, 1);

        openSequence = DOTween.Sequence();
        openSequence.Append(spriteFrame.transform.DOScaleX(1, 0.13f).SetEase(Ease.OutBounce));
        openSequence.OnComplete(delegate () {
            DOTween.To(delegate (float alpha) {
                spriteBtnOK.alpha = alpha;
            }, 0, 1, 0.3f).SetEase(Ease.OutQuad).OnComplete(delegate () {
                btnOK.defaultColor = new Color(1, 1, 1, 1);
            });
        });

        return true;
    }

    /// <summary>
    /// Ignored unless the popup is in eOpening, so repeated OK or back presses start only one
    /// close.
    /// </summary>
    void QuitPopup(System.Action thatOnAfter, bool isBackKey)
    {
        if (popupState != CommonPopupState.eOpening)
            return;

        popupState = CommonPopupState.eQuitting;


        NavigationRig nav = GetComponentInParent<NavigationRig>();
        if (null != nav)
        {
            // Hardware keys stay locked until the close animation completes.
            if (false == isBackKey)
                nav.OnIgnoreBack();
            nav.LockHWKey();

        }

        // Stops a still-running open so its scale tween cannot fight the close; Kill without
        // arguments skips OnComplete, so the button fade-in never starts either.
        if (openSequence != null && !openSequence.IsComplete())
        {
            openSequence.Kill();
            openSequence = null;
        }

        // Forced to 1 so the fade-out always starts fully visible, even if the fade-in was cut
        // short.
        spriteBtnOK.alpha = 1;
        Tweener t = DOTween.To(delegate (float alpha) {
            spriteBtnOK.alpha = alpha;
        }, 1, 0, 0.3f).SetEase(Ease.OutQuad);
            t.OnComplete(delegate () {
            btnOK.gameObject.SetActive(false);
            spriteFrame.transform.DOScaleX(0, 0.15f).SetEase(Ease.OutBounce).OnComplete(delegate () {
                gameObject.SetActive(false);
                if (null != nav)
                {
                    nav.UnlockHWKey();
                }
                // State returns to eNone before thatOnAfter, so the callback may reopen the popup.
                popupState = CommonPopupState.eNone;   
                if(thatOnAfter != null)
                    thatOnAfter();

                wallPanel.UnlockPanel();
            });
        });
    }

    void OnBackKey()
    {
        QuitPopup(onOK, true);
    }
    
    public void OnOK()
    {
        QuitPopup(onOK, false);
    }

    public void Update()
    {
        // The offset scales with Time.deltaTime, so speed is frame-rate independent: at 60 fps
        // each frame scrolls about -0.0133.
        scrollView.Scroll(Time.deltaTime * -0.8f);
    }
}
