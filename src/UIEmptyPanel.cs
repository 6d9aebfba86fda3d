/*
 * Runs the main lobby panel. Each enable turns off the top menu's daily alarm (OnDisable turns it
 * back on), registers a navigation entry, queues and opens startup popups, refreshes missions, and
 * shows the daily alarm and any promoted package with a countdown. Popups open one at a time,
 * because each popup's onFinish calls OpenPopupTask for the next queued task. The button handlers
 * forward to UIRootMain buttons, the sign-in service or the shop, and LoginWithPanelLock blocks
 * input behind a wall panel while sign-in is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIEmptyPanel : MonoBehaviour
{

	public const float baseAlpha					= 0.7058824f;
	public UISprite spriteBlack								;
	public GameObject goDailyAlarm										;
	public UILabel labelDailyAlarm										;
	public GameObject goPromotionPackageFrame								;
	public UILabel labelPackageLeftTime									;
	public UILabel labelPackageName										;
	public GameObject[] arGoPromotionPack									;

	/// <summary>
	/// Queue of popup openers; OpenPopupTask runs the front one.
	/// </summary>
	public List<System.Action> popupTasks = new List<System.Action>();
	
	private void OnDisable()
	{
		// The null checks let this run when no UIRootMain parent or top menu is found.
		UIRootMain uiRootMain = GetComponentInParent<UIRootMain>();
		if(null != uiRootMain && null != uiRootMain.uiTopMenu)
		{
			uiRootMain.uiTopMenu.UpdateDailyAlarm(true);
		}
	}

	private void OnEnable()
	{
		UIRootMain uiRootMain			= GetComponentInParent<UIRootMain>();
		uiRootMain.uiTopMenu.UpdateDailyAlarm(false);

		uiRootMain.uiBottomMenu.MenuUp();
		uiRootMain.navi.Reset();
		// Keyed by this panel's instance ID; both callbacks end in ComeAction, the first through
		// UIRootMain.QuitAction.
		uiRootMain.navi.Push(gameObject.GetInstanceID(), 	() =>
		{
			uiRootMain.QuitAction(ComeAction);
		}, 								ComeAction);

		// Queues first, then opens only the head task. The rest chain through each popup's
		// onFinish. Tasks left from an earlier visit are dropped, as they are queued again.
		popupTasks.Clear();
		PushPopupTask();
		OpenPopupTask();

		Singleton<GameMgr>.Instance.achieveKeeper.SyncCompletionAchievers();
		Singleton<GameMgr>.Instance.missionMgr.TryReadyDailyMissions();
		Singleton<GameMgr>.Instance.missionMgr.TryReadyAttendanceMission();
		string dailyAlarmString			= Singleton<GameMgr>.Instance.missionMgr.GetDailyAlarmString();
		// An empty string hides the alarm; otherwise it pops in from scale 0 to 1 over 0.8 seconds
		// with an OutBack overshoot.
		if(string.IsNullOrEmpty(dailyAlarmString))
		{
			goDailyAlarm.SetActive(false);
		}
		else
		{
			goDailyAlarm.SetActive(true);
			labelDailyAlarm.text = dailyAlarmString;
			goDailyAlarm.transform.localScale = UnityEngine.Vector3.zero;
			goDailyAlarm.transform.DOScale(1.0f, 0.8f).SetEase(Ease.OutBack);
		}

		Singleton<GameMgr>.Instance.promotionMgr.UpdatePromotionPack(Singleton<GameMgr>.Instance.sgMgr.cachedHighStageID);
		// Everything is hidden first, so at most one pack shows: the one whose GameObject name
		// equals the package name. No match starts no countdown.
		goPromotionPackageFrame.SetActive(false);
		for(int i = 0; i < arGoPromotionPack.Length; ++i)
		{
			arGoPromotionPack[i].SetActive(false);
		}
		string packageName					= Singleton<GameMgr>.Instance.promotionMgr.TryViewPackageName();
		if(string.IsNullOrEmpty(packageName) == false)
		{
			for(int i = 0; i < arGoPromotionPack.Length; ++i)
			{
				if(packageName != arGoPromotionPack[i].name)
				{
					continue;
				}

				// Whole again after an earlier countdown shrank it away.
				goPromotionPackageFrame.transform.localScale = Vector3.one;
				goPromotionPackageFrame.SetActive(true);
				arGoPromotionPack[i].SetActive(true);

				labelPackageName.text		= Singleton<GameMgr>.Instance.dataMgr.GetLang(Singleton<GameMgr>.Instance.promotionMgr.cachedPromotionPack.nk);
				// Coroutines stop when this GameObject is deactivated, so each visit runs its own
				// countdown.
				StartCoroutine(UpdatePackageLeftTime());
				break;
			}
		}
	}

	/// <summary>
	/// Updates the remaining time once a second until the promotion data is gone or LeftTimeString
	/// returns empty. It then shrinks the frame to 0.1 scale over 0.3 seconds and deactivates it.
	/// Remaining time is exposureTime minus the current UTC Unix timestamp, e.g. 1000 minus 940
	/// leaves 60.
	/// </summary>
	IEnumerator UpdatePackageLeftTime()
	{
		while(true)
		{
			if(null == Singleton<GameMgr>.Instance.promotionMgr)
			{
				// Not ready yet.
				break;
			}

			if(Singleton<GameMgr>.Instance.promotionMgr.cachedSpd == null)
			{
				// Without StagePackage.
				break;
			}

			if(0 >= Singleton<GameMgr>.Instance.promotionMgr.cachedSpd.exposureItemID)
			{
				// Without Package Data.
				break;
			}

			long leftExposureTime		= Singleton<GameMgr>.Instance.promotionMgr.cachedSpd.exposureTime - GHelper.GetUnixTimestampWithUtc();

			string leftTimeString		= GHelper.LeftTimeString(leftExposureTime);
			if(string.IsNullOrEmpty(leftTimeString))
			{
				break;
			}

			labelPackageLeftTime.text		= leftTimeString;
			yield return new WaitForSeconds(1.0f);
		}

		goPromotionPackageFrame.transform.DOScale(0.1f, 0.3f).OnComplete(() =>
		{
			goPromotionPackageFrame.SetActive(false);
		});
	}

	private void ComeAction()
	{
		UIRootMain uiRootMain				= GetComponentInParent<UIRootMain>();
		uiRootMain.goBtnEmpty.SendMessage("OnClick");
	}

	public void OnClickCallHome()
	{
		Singleton<GameMgr>.Instance.ralrovoPluginMgr.CallHome();
	}

	/// <summary>
	/// Opens achievements at once when signed in; otherwise it signs in first and opens them only
	/// on success. OnViewLeaderboards follows the same flow.
	/// </summary>
	public void OnViewAchievements()
	{
		if(Singleton<GameMgr>.Instance.gameSigner.authenticated)
		{
			Singleton<GameMgr>.Instance.gameSigner.ShowAchievementsUI();
			return;
		}

		LoginWithPanelLock((bool success) =>
		{
			if(success)
			{
				Singleton<GameMgr>.Instance.gameSigner.ShowAchievementsUI();
			}
		});
	}

	public void OnViewLeaderboards()
	{
		if(Singleton<GameMgr>.Instance.gameSigner.authenticated)
		{
			Singleton<GameMgr>.Instance.gameSigner.ShowLeaderboardUI();
			return;
		}

		LoginWithPanelLock((bool success) =>
		{
			if(success)
			{
				Singleton<GameMgr>.Instance.gameSigner.ShowLeaderboardUI();
			}
		});
	}

	public void OnClickRateIt()
	{
		Application.OpenURL("market://details?id=com.example.gundead");
	}

	/// <summary>
	/// Unlocks once sign-in answers. It then starts a cloud sync on success or shows the
	/// login-failure popup on failure, and passes the result to callback whatever it is.
	/// </summary>
	public void LoginWithPanelLock(System.Action<bool> callback)
	{
		UIRootMain uiRootMain				= GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.LockWithAnim();

		Singleton<GameMgr>.Instance.gameSigner.SignIn((bool success) =>
		{
			// Unity's null comparison catches a UIRootMain destroyed while sign-in was pending.
			if(null != uiRootMain && null != uiRootMain.gameObject)
			{
				uiRootMain.wallPanel.UnlockWithAnim();
			}

			if(success)
			{
				Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(uiRootMain.WhenCloudSyncConflict);
			}
			else
			{
				if(null != uiRootMain && null != uiRootMain.gameObject)
				{
					uiRootMain.commonPopup.Open("POPUP_TITLE_LOGIN_FAIL");
				}
			}

			if(null != callback)
			{
				callback(success);
			}
		});
	}

	public void OnClickFacebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamesplay");
	}

	public void OnClickDailyAttend()
	{
		UIRootMain uiRootMain				= GetComponentInParent<UIRootMain>();
		uiRootMain.goBtnDailyAttend.SendMessage("OnClick");
	}

	/// <summary>
	/// The rating request is queued before the graphics-setting notice. Each is queued only while
	/// its flag marks it unhandled, and its onFinish clears that flag.
	/// </summary>
	public void PushPopupTask()
	{
		//# RATE POPUP
		if(Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagHaveToRateIt))
		{
			UIRootMain uiRootMain		= GetComponentInParent<UIRootMain>();
			popupTasks.Add(()=>
			{
				uiRootMain.commonPopup.Open("POPUP_RATING");
				// Closing counts as a refusal via DeniedRateThisGame(1); confirming marks the game
				// rated and opens the store page.
				uiRootMain.commonPopup.onClose += () =>
				{
					Singleton<GameMgr>.Instance.sgMgr.DeniedRateThisGame(1);
				};
				uiRootMain.commonPopup.onConfirm += () =>
				{
					Singleton<GameMgr>.Instance.sgMgr.HaveRatedThisGame();
					GameMgr.OpenRateIt();
				};
				uiRootMain.commonPopup.onFinish += () =>	// == onClose || onConfirm
				{
					Singleton<GameMgr>.Instance.sgMgr.RemSavedStatus(SavedFlags.eSavedFlagHaveToRateIt);
					OpenPopupTask();
				};
			});
		}

		//# RESOLUTION POPUP
		if(false == Singleton<GameMgr>.Instance.slMgr.HasTempStatus(TempStatus.eTempOpenedResolutionPopup))		/* not greater than zero */
		{
			UIRootMain uiRootMain		= GetComponentInParent<UIRootMain>();
			popupTasks.Add(()=>
			{
				uiRootMain.commonPopup.Open("POPUP_GRAPHIC_SETTING_NOTIFICATION");
				uiRootMain.commonPopup.onConfirm += () =>
				{
 					uiRootMain.goBtnSetting.SendMessage("OnClick");
				};

				uiRootMain.commonPopup.onFinish += () =>	// == onClose || onConfirm
				{
					// Raising the temp status makes the HasTempStatus check above true, so the
					// notice is not queued again while the status stays raised.
					Singleton<GameMgr>.Instance.slMgr.IncTempStatus(TempStatus.eTempOpenedResolutionPopup);
					OpenPopupTask();
				};
			});
		}
	}

	/// <summary>
	/// The head is removed before it runs, so a task that calls back here moves on to the next task
	/// instead of rerunning itself. An empty queue does nothing.
	/// </summary>
	public void OpenPopupTask()
	{
		if(0 >= popupTasks.Count)
		{
			return;
		}

		System.Action task		= popupTasks[0];
		popupTasks.RemoveAt(0);
		task();
	}

	public void OnClickPromotionPackage()
	{
		UIRootMain uiRootMain = GetComponentInParent<UIRootMain>();
		// Open Shop Panel.
		uiRootMain.shopPanel.OpenByCategory(uiRootMain.shopPanel.STR_RECOMMEND_TYPE);
	}
}
