/*
 * Root of the main UI, holding the panels, menus, navigation rig and screen buttons, and switching
 * between logo, title and main modes. Ready waits one frame, sets the sound volume from saved
 * status, starts the language change, then enters the mode requested. From there, the logo panel's
 * completion leads to title mode and a touch on the title leads to main mode. Screens change by
 * sending OnClick to the button objects. Back actions are pushed to the navigation rig keyed by
 * this object's instance ID. Cloud save conflicts are settled by letting the player keep the local
 * or the cloud data.
 */
using UnityEngine;
using System.Collections;
using System;

using DG.Tweening;
using Newtonsoft.Json;

//------------------------------------------------------------------------------
/// <summary>
/// UI메인 루트
/// </summary>
//------------------------------------------------------------------------------
public class UIRootMain : MonoBehaviour
{
    public NavigationRig navi;

    public UIWallPanel wallPanel;
    public UICommonPopupPanel commonPopup;
    public UIQuitPopupPanel quitPopup;
    public UIAgreedPopupPanel agreedPopup;
    public UINotificationPanel notificationPanel;

    public UILogoPanel logoPanel;
    public UITitlePanel titlePanel;
    public UIEmptyPanel emptyPanel;
    public UIPowerUpPanel powerupPanel;
    public UIShopPanel shopPanel;
    public UICreditPopupPanel creditPanel;

    public UITopMenu uiTopMenu;
    public UIBottomMenu uiBottomMenu;
    public UIWeaponPanel weaponPanel;

    /// <summary>
    /// Button objects that code in both files clicks through SendMessage("OnClick") to change
    /// screens.
    /// </summary>
    public GameObject goBtnEmpty;
    public GameObject goBtnDailyAttend;
    public GameObject goBtnCharacter;
    public GameObject goBtnWeapon;
    public GameObject goBtnPowerUp;
    public GameObject goBtnShop;
    public GameObject goBtnMap;
    public GameObject goBtnReady;
    public GameObject goBtnResult;
    public GameObject goBtnSetting;
    public GameObject goBtnCheat;
    public GameObject goBtnCredit;

    /// <summary>
    /// Requires a child named Camera, whose direct children are all deactivated so panels start
    /// hidden. It then wires the mode chain and hides the cheat button.
    /// </summary>
    void Awake()
    {
        Transform trans = transform.FindChild("Camera");
        foreach(Transform child in trans)
        {
            child.gameObject.SetActive(false);
        }

        logoPanel.onComplete += TitleMode;
        titlePanel.onTouchToStart += MainMode;

        goBtnCheat.SetActive(false);
    }

    /// <summary>
    /// A mode outside logo, title and main leaves the UI unchanged. Sound is muted unless the sound
    /// flag is saved.
    /// </summary>
    public IEnumerator Ready(SceneLoadMode mode)
    {
        yield return null;

        if(!Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagSound))
        {
            NGUITools.soundVolume = 0.0f;
        }
        else
        {
            NGUITools.soundVolume = 1.0f;
        }

        StartCoroutine(GHelper.ChangeLanguage(transform));

        if(SceneLoadMode.eSceneLogo == mode)
        {
            LogoMode();
        }
        else if(SceneLoadMode.eSceneTitle == mode)
        {
            TitleMode();
        }
        else if(SceneLoadMode.eSceneMain == mode)
        {
            MainMode();
        }
    }

    /// <summary>
    /// Subscribes the notification panel to missionMgr's short daily alarm. OnDisable removes the
    /// same handler.
    /// </summary>
    public void OnEnable()
    {
        //missionMgr 가 unload 되지 않았다면
        if(null != Singleton<GameMgr>.Instance
            && null != Singleton<GameMgr>.Instance.missionMgr)
        {
            Singleton<GameMgr>.Instance.missionMgr.onShortDailyAlarm += notificationPanel.OnShortDailyMissionAlarm;
        }
    }

    /// <summary>
    /// Skipped while the app quits, so the singleton is not touched during teardown, and once
    /// missionMgr is unloaded.
    /// </summary>
    void OnDisable()
    {
        if(!Singleton<GameMgr>.isQuitting
            && null != Singleton<GameMgr>.Instance.missionMgr)
        {
            Singleton<GameMgr>.Instance.missionMgr.onShortDailyAlarm -= notificationPanel.OnShortDailyMissionAlarm;
        }
    }

    /// <summary>
    /// The returned delegate runs the button's onClick EventDelegates and then sends OnClick to the
    /// object. A null or destroyed object does nothing, since Unity's null comparison treats
    /// destroyed objects as null.
    /// </summary>
    public Action BtnClickAction(GameObject thatGoBtn)
    {
        return delegate()
        {
            if(null != thatGoBtn)
            {
                UIButton btn = thatGoBtn.GetComponent<UIButton>();
                EventDelegate.Execute(btn.onClick);
                thatGoBtn.SendMessage("OnClick");
            }
        };
    }

    private void LogoMode()
    {
        titlePanel.gameObject.SetActive(false);

        uiTopMenu.gameObject.SetActive(false);
        uiBottomMenu.gameObject.SetActive(false);
        navi.Reset();

        logoPanel.gameObject.SetActive(true);
        logoPanel.Ready();
    }

    /// <summary>
    /// Navigation is reset to a single entry whose back action opens the quit popup, so pressing
    /// back on the title asks to quit.
    /// </summary>
    private void TitleMode()
    {
        Singleton<GameMgr>.Instance.soundMgr.PlayBGM("BGM_UI_1");
        logoPanel.gameObject.SetActive(false);
        uiTopMenu.gameObject.SetActive(false);
        uiBottomMenu.gameObject.SetActive(false);
        navi.Reset();
        navi.Push(gameObject.GetInstanceID(),
            delegate()
            {
                QuitAction(null);
            },
            null);

        titlePanel.gameObject.SetActive(true);
        titlePanel.Ready();
    }

    /// <summary>
    /// Fades both menus in over 1.5 s and raises the empty panel's black sprite to
    /// UIEmptyPanel.baseAlpha. Stage missions are ended before the screen is chosen. The result
    /// screen opens only for an unviewed result; because UIResultPanel sets the viewed flag, a
    /// second entry goes to the empty screen.
    /// </summary>
    private void MainMode()
    {
        titlePanel.gameObject.SetActive(false);
        logoPanel.gameObject.SetActive(false);
        uiTopMenu.gameObject.SetActive(true);
        uiBottomMenu.gameObject.SetActive(true);

        UIWidget topWidget = uiTopMenu.GetComponent<UIWidget>();
        DOTween.To(x => topWidget.alpha = x, 0.0f, 1.0f, 1.5f).SetEase(Ease.InOutCirc);
        UIWidget bottomWidget = uiBottomMenu.GetComponent<UIWidget>();
        DOTween.To(x => bottomWidget.alpha = x, 0.0f, 1.0f, 1.5f).SetEase(Ease.InOutCirc);
        DOTween.To(x => emptyPanel.spriteBlack.alpha = x, 0.0f, UIEmptyPanel.baseAlpha, 1.5f).SetEase(Ease.InOutCirc);

        if(Singleton<GameMgr>.Instance.resultMgr.HasFlag(ResultFlags.eResultFlagHasAD))
        {
            Singleton<GameMgr>.Instance.adMgr.ShowResultInterstitialAd();
        }

        Singleton<GameMgr>.Instance.missionMgr.EndStageMissions();
        if(Singleton<GameMgr>.Instance.resultMgr.HasFlag(ResultFlags.eResultFlagHas)
            && !Singleton<GameMgr>.Instance.resultMgr.HasFlag(ResultFlags.eResultFlagViewed))
        {
            goBtnResult.SendMessage("OnClick");
        }
        else
        {
            goBtnEmpty.SendMessage("OnClick");
        }
    }

    /// <summary>
    /// If the popup is closed, a new navigation entry is pushed whose back action reopens it,
    /// passing thatComeAction along, so the next back press asks again. Confirming calls
    /// GameMgr.OnClickQuit.
    /// </summary>
    public void QuitAction(Action thatComeAction)
    {
        quitPopup.Open();
        quitPopup.onClose += delegate()
        {
            navi.Push(gameObject.GetInstanceID(),
                delegate()
                {
                    QuitAction(thatComeAction);
                },
                thatComeAction);
        };
        quitPopup.onConfirm += GameMgr.OnClickQuit;
    }

    /// <summary>
    /// The wall and hardware keys stay locked until the ad manager's callback, which unlocks both
    /// whether or not it succeeded.
    /// </summary>
    public void TryShowInterstitialAd()
    {
        wallPanel.LockWithAnim();
        navi.LockHWKey();
        Singleton<GameMgr>.Instance.adMgr.HaveToShowInterstitial(delegate(bool success)
            {
                navi.UnlockHWKey();
                wallPanel.UnlockWithAnim();
            });
    }

    /// <summary>
    /// Ignored while this object is inactive, and acts only on a Conflicted status. The cloud data
    /// is decrypted, parsed as a JSON dictionary, and its LastSyncTime, a Unix time defaulting to
    /// 0, is shown in local time inside the popup text.
    /// </summary>
    public void WhenCloudSyncConflict(GameDataResponseBody body)
    {
        if(null == gameObject || !gameObject.activeSelf)
        {
            return;
        }

        if(GameDataResponseStatus.Conflicted == body.status)
        {
            wallPanel.LockWithAnim();

            byte[] decryptedData = AES256.Decrypt(body.resData);
            string jsonString = System.Text.Encoding.UTF8.GetString(decryptedData);
            var resDt = JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(jsonString);

            long lastSyncTime = 0L;
            GHelper.DicToObject(resDt, "LastSyncTime", 0L, out lastSyncTime);
            DateTime syncedDateTime = GHelper.ToDateTimeUtcByUnixTime(lastSyncTime);

            PopupTableData popupData = Singleton<GameMgr>.Instance.dataMgr.GetPopupTableData("POPUP_CONFLICT_PLAY_DATA");

            string popTitle = Singleton<GameMgr>.Instance.dataMgr.GetLang(popupData.titleKey);
            string popContent = Singleton<GameMgr>.Instance.dataMgr.GetLang(popupData.contentKey);
            popContent = GHelper.TryStringFormat(popContent, syncedDateTime.ToLocalTime());

            // If the popup fails to open, the wall is unlocked and nothing else happens, so the
            // screen never stays locked.
            if(!commonPopup.Open("POPUP_CONFLICT_PLAY_DATA", popTitle, popContent))
            {
                wallPanel.UnlockWithAnim();
                return;
            }

            // Hardware keys stay locked until the upload or download callback of the chosen option
            // returns.
            navi.LockHWKey();
            // A failed upload only shows the failure popup, and the current scene stays.
            commonPopup.onClose += delegate()
            {
                //로컬이 더 최신이라고 선택
                Singleton<GameMgr>.Instance.gameSigner.TryForceSaveLocalToCloud(delegate(GameDataResponseBody body2)
                {
                    navi.UnlockHWKey();
                    wallPanel.UnlockWithAnim();

                    if(GameDataResponseStatus.SuccessLoadSave != body2.status)
                    {
                        commonPopup.Open("POPUP_PLAY_DATA_SYNC_FAILUE");
                    }
                });
            };
            // After the download the title scene is reloaded: at once on success, or once the
            // failure popup finishes.
            commonPopup.onConfirm += delegate()
            {
                //서버가 더 최신이라고 선택
                Singleton<GameMgr>.Instance.gameSigner.TryForceLoadCloudToLocal(delegate(GameDataResponseBody body3)
                {
                    navi.UnlockHWKey();
                    wallPanel.UnlockWithAnim();

                    if(GameDataResponseStatus.SuccessLoadSave != body3.status)
                    {
                        commonPopup.Open("POPUP_PLAY_DATA_SYNC_FAILUE");
                        commonPopup.onFinish += delegate()
                        {
                            SceneLoader sceneLoader = SceneLoader.Loader()
                                .SetSceneName("Scene_Ep3_Fix")
                                .SetSceneMode(SceneLoadMode.eSceneTitle)
                                .SetBGM("BGM_UI_1");
                            SceneLoader.AsyncLoadScene(sceneLoader);
                        };
                    }
                    else
                    {
                        SceneLoader sceneLoader = SceneLoader.Loader()
                            .SetSceneName("Scene_Ep3_Fix")
                            .SetSceneMode(SceneLoadMode.eSceneTitle)
                            .SetBGM("BGM_UI_1");
                        SceneLoader.AsyncLoadScene(sceneLoader);
                    }
                });
            };
        }
    }
}
