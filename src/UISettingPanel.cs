using System.Collections;
using UnityEngine;
using OnePF;

public class UISettingPanel : MonoBehaviour {
	public GameObject goBtnCheat;
	public GameObject goBtnCredit;
	public GameObject goBtnSound;
	public GameObject goBtnBGM;
	public GameObject goBtnNoti;
	
	public UISprite spriteSignInOut;
	public UILabel labelUUID;
	public UILabel labelLastSyncTime;
    public UILabel labelAppVersion;

	public GameObject btnGraphicHigh;
	public GameObject btnGraphicMedium;
	public GameObject btnGraphicLow;

	/// <summary>
	/// Where customer support asks for this user's reward.
	/// </summary>
	public string customerSupportUrl = "http://203.0.113.10:33364/VelrovoGameData/GameReward.aspx";

	//----------------------------------------
	
	private bool hasLockInSetting = false;

	//--------------------------------------------------
	#region NGUI 인터페이스 함수-------------------------------------------------
	//--------------------------------------------------
	
	void OnEnable() {
		if(null == Singleton<GameMgr>.Instance.sgMgr) {return;}
		
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.uiBottomMenu.MenuDown();
		
		uiRootMain.navi.Push(this.gameObject.GetInstanceID() , null , () => {
			uiRootMain.goBtnSetting.SendMessage("OnClick");
		});
		
		if(null != Singleton<GameMgr>.Instance.sgMgr) {
			goBtnSound.GetComponent<UIToggle>().value = Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagSound);
			goBtnBGM.GetComponent<UIToggle>().value = Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagBGM);
			goBtnNoti.GetComponent<UIToggle>().value = Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagPush);
		}
		
		if(Singleton<GameMgr>.Instance.gameSigner.authenticated) {
			spriteSignInOut.spriteName = "Google_Sign_out_normal";
			spriteSignInOut.GetComponent<UIButton>().pressedSprite = "Google_Sign_out_pressed";
		} else {
			spriteSignInOut.spriteName = "Google_Sign_in_normal";
			spriteSignInOut.GetComponent<UIButton>().pressedSprite = "Google_Sign_in_pressed";
		}
		
		this.labelUUID.text = Singleton<GameMgr>.Instance.sgMgr.GetShortUserID();
		
		this.UpdateSavedDataSyncTime();

		// [131219] 결제 복구 시스템 추가.
		Singleton<GameMgr>.Instance.biller.onPurchaseResult += OnRestorePurchasesForPlayStore;
		Singleton<GameMgr>.Instance.biller.ReSyncQuery();

		this.labelAppVersion.text = GHelper.TryStringFormat("V. {0}" ,UnityEngine.Application.version);
		
#if (UNITY_ANDROID || UNITY_IPHONE) && !UNITY_EDITOR
		goBtnCheat.SetActive(false);
#else
		goBtnCheat.SetActive(false);
#endif

		this.UpdateCurrentGraphicOption();
		
		hasLockInSetting = false;
	}
	
	void OnDisable() {
		if(Singleton<GameMgr>.isQuitting) {return;}
		
		if(null != Singleton<GameMgr>.Instance.biller) {
			Singleton<GameMgr>.Instance.biller.onPurchaseResult -= OnRestorePurchasesForPlayStore;
		}
	}
	
	private void UpdateSavedDataSyncTime() {
		if(0 >= Singleton<GameMgr>.Instance.sgMgr.lastSyncTime) {
			labelLastSyncTime.text = "...";
		} else {
			System.DateTime nowLocal = GHelper.ToDateTimeUtcByUnixTime(Singleton<GameMgr>.Instance.sgMgr.lastSyncTime);
			string strFormat = Singleton<GameMgr>.Instance.dataMgr.GetLang("KeyTimeFormat");
			labelLastSyncTime.text = GHelper.TryStringFormat(strFormat, nowLocal.ToLocalTime());
		}
	}
	
	public void OnChangedSoundToggle(UIToggle toggle) {
		if(toggle.value) {
			Singleton<GameMgr>.Instance.sgMgr.IncSavedStatus(SavedFlags.eSavedFlagSound);
			NGUITools.soundVolume = 1.0f;
		} else {
			Singleton<GameMgr>.Instance.sgMgr.RemSavedStatus(SavedFlags.eSavedFlagSound);
			NGUITools.soundVolume = 0.0f;
		}
	}
	
	public void OnChangedBGMToggle(UIToggle toggle) {
		if(Singleton<GameMgr>.Instance.sgMgr.HasSavedStatus(SavedFlags.eSavedFlagBGM) && toggle.value) {return;}
		
		if(toggle.value) {
			Singleton<GameMgr>.Instance.sgMgr.IncSavedStatus(SavedFlags.eSavedFlagBGM);
		} else {
			Singleton<GameMgr>.Instance.sgMgr.RemSavedStatus(SavedFlags.eSavedFlagBGM);
		}
		
		Singleton<GameMgr>.Instance.soundMgr.BGM(toggle.value);
	}
	
	public void OnChangedNotiToggle(UIToggle toggle) {
		if(toggle.value) {
			Singleton<GameMgr>.Instance.sgMgr.IncSavedStatus(SavedFlags.eSavedFlagPush);
		} else {
			Singleton<GameMgr>.Instance.sgMgr.RemSavedStatus(SavedFlags.eSavedFlagPush);
		}
		
		Singleton<GameMgr>.Instance.notiMgr.Refresh();
	}
	
	//고객센터 
	public void OnClickSupport() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.commonPopup.Open("POPUP_CUSTOMER_SUPPORT");
		uiRootMain.commonPopup.onConfirm += this.RequestCustomerSupportWithHttpClient;
	}
	
	private void RequestCustomerSupportWithHttpClient() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		HttpClient httpClient = Singleton<GameMgr>.Instance.netMgr.ResourceHttpClient(GHelper.GetUniqueSerialKey());
		if(null == httpClient) {
			uiRootMain.commonPopup.Open("POPUP_CUSTOMER_SUPPORT_FAILURE");
			return;
		}
		
		uiRootMain.wallPanel.LockWithAnim();
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("gameid", "YOUR_GAME_ID"); wwwForm.AddField("idx", Singleton<GameMgr>.Instance.sgMgr.GetShortUserID());
			
		HttpRequest httpRequest = new HttpRequest();
		httpRequest.PostForm(customerSupportUrl, wwwForm);
			
		httpRequest.OnComplete(delegate(WWW thatWWW, HttpRequest thatHttpRequest){
			string txtReceived = thatWWW.text.Trim();
			
			int hardCurrency = 0;
			int.TryParse(txtReceived, out hardCurrency);
			if(0 >= hardCurrency) {
				uiRootMain.commonPopup.Open("POPUP_CUSTOMER_SUPPORT_FAILURE");
			} else {
				Singleton<GameMgr>.Instance.sgMgr.AddHardCurrency(hardCurrency);
				Singleton<GameMgr>.Instance.gaMgr.LogEvent("UserStats", "CSHardCurrency", Singleton<GameMgr>.Instance.sgMgr.GetShortUserID(), hardCurrency);
				uiRootMain.commonPopup.Open("POPUP_CUSTOMER_SUPPORT_SUCCESS", () => uiRootMain.commonPopup.WhenReward(hardCurrency, GameEnums.eHardCurrency));
			}
		});	
		
		httpRequest.OnError(delegate(WWW thatWWW, HttpRequest thatHttpRequest){
			uiRootMain.commonPopup.Open("POPUP_CUSTOMER_SUPPORT_FAILURE");
		});	
		
		httpRequest.OnFinish(delegate(WWW thatWWW, HttpRequest thatHttpRequest){
			uiRootMain.wallPanel.UnlockWithAnim();
			Singleton<GameMgr>.Instance.netMgr.ReleaseHttpClient(httpClient.clientID);
		});
			
		httpClient.Request(httpRequest);
	}
	
	//외부결제 목록 조회 
	public void OnClickRestorationPurchase() {
		this.RestorePurchasesForPlayStore();
	}

	/// <summary>
	/// 외부결제 목록 조회. AppStore 이용.
	/// </summary>
	private void RestorePurchasesForAppStore() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.LockWithAnim();
		
		Singleton<GameMgr>.Instance.biller.RestoreTransactions();
	}
	
	private void OnRestorePurchasesForAppStore(bool success) {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.UnlockWithAnim();
		if(success) {
			uiRootMain.commonPopup.Open("POPUP_PURCHASE_RESTORE_SUCCESS");
		} else {
			uiRootMain.commonPopup.Open("POPUP_PURCHASE_RESTORE_FAIL");
		}
	}

	/// <summary>
	/// 외부결제 목록 조회. PlayStore 이용.
	/// </summary>
	private void RestorePurchasesForPlayStore() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.LockWithAnim();

		Singleton<GameMgr>.Instance.netMgr.IsInternetConnection((success) => {
			uiRootMain.wallPanel.UnlockWithAnim();

			// [131219] 통신이 불안정할때 예외처리.
			if(false == success) {
				uiRootMain.commonPopup.Open("POPUP_SHOP_SYNC");
				return;
			}

			// [131219] 방어코드 추가. 구글 서비스 인터페이스가 돌고 있을때는 실행하지 않는다.
			if(Singleton<GameMgr>.Instance.biller.HasStatus(BillerStatus.eNeedToConfirmByPurchase |
			                                                BillerStatus.eNeedToConsumeByPurchase)) {
				uiRootMain.commonPopup.Open("POPUP_SHOP_SYNC");
				return;
			}

			System.Collections.Generic.List<Purchase> purchases = Singleton<GameMgr>.Instance.biller.GetAllPurchases();
			if(null == purchases || 0 >= purchases.Count) {
				uiRootMain.commonPopup.Open("POPUP_PURCHASE_RESTORE_FAIL");
				return;
			}

			// [131219] 이미 결제 이력이 있다면 회복 시도.
			uiRootMain.wallPanel.LockWithAnim();
			Singleton<GameMgr>.Instance.biller.PurchaseProduct(purchases[0].Sku);
		});
	}
	
	public void OnRestorePurchasesForPlayStore(bool success, Purchase purchase) {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.UnlockWithAnim();
		if(!success) {
			uiRootMain.commonPopup.Open("POPUP_PURCHASE_RESTORE_FAIL");
			return;
		}

		// [131219] 회복을 시도하는 중이다. 여기서는 회복 목록이 없는것을 확인하려고.
		System.Collections.Generic.List<Purchase> purchases = Singleton<GameMgr>.Instance.biller.GetAllPurchases();
		if(null == purchases || 0 >= purchases.Count) {
			uiRootMain.commonPopup.Open("POPUP_PURCHASE_RESTORE_SUCCESS");
			return;
		}
		
		// [131219] 아직 결제 이력이 남아있다면 회복 시도.
		uiRootMain.wallPanel.LockWithAnim();
		DG.Tweening.DOVirtual.DelayedCall(1.0f, delegate() { Singleton<GameMgr>.Instance.biller.PurchaseProduct(purchases[0].Sku); });
	}
	
	public void OnLoginOrLogout() {
		if(Singleton<GameMgr>.Instance.gameSigner.authenticated) {
			this.StartCoroutine(this.LogoutWithSync());
		} else {
			SceneLoader loader = SceneLoader.Loader()
											.SetSceneName("Scene_Ep3_Fix")
											.SetSceneMode(SceneLoadMode.eSceneTitle)
											.SetBGM("BGM_UI_1");
			SceneLoader.AsyncLoadScene(loader);
		}
	}

	public IEnumerator LogoutWithSync() {
		yield return null;

		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.LockWithAnim();
		
		Singleton<GameMgr>.Instance.gameSigner.SignOut();
		Singleton<GameMgr>.Instance.sgMgr.IncSavedStatus(SavedFlags.eSavedFlagManualLogin);

		uiRootMain.wallPanel.UnlockWithAnim();
		
		SceneLoader loader = SceneLoader.Loader()
										.SetSceneName("Scene_Ep3_Fix")
										.SetSceneMode(SceneLoadMode.eSceneTitle)
										.SetBGM("BGM_UI_1");
		SceneLoader.AsyncLoadScene(loader);
		
		yield break;
	}
	
	public void OnClickLanguage() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.wallPanel.LockWithAnim();
		
		this.StartCoroutine(this.ChangeLanguage(() => {
			uiRootMain.wallPanel.UnlockWithAnim();
			Singleton<GameMgr>.Instance.sgMgr.OnChangedStamina(); // 번역되지 않은 항목을 재반영 시키기 위해.
		}));
	}
	
	public IEnumerator ChangeLanguage(System.Action callback) {
		// strLangCode - unknown, es, cn, jp, kr, us
		string strUnknown = "dummy_string";
		string strLangCode = Singleton<GameMgr>.Instance.dataMgr.langCode;
		do	{
			Singleton<GameMgr>.Instance.dataMgr.ChangeNextLanguage();
			strLangCode = Singleton<GameMgr>.Instance.dataMgr.langCode;
		} while(strUnknown == strLangCode);
		
		//--------------------------------------
		// 언어 파일 로딩
		yield return this.StartCoroutine(Singleton<GameMgr>.Instance.dataMgr.LoadLangPackXML(strLangCode));
		//--------------------------------------
		
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		yield return this.StartCoroutine(GHelper.ChangeLanguage(uiRootMain.transform));
		
		//--------------------------------------
		// 화면 업데이트
		if(null != callback) {callback();}
	}
	
	public void OnClickCheat() {
	}
	
	public void OnClickCredit() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		uiRootMain.goBtnCredit.SendMessage("OnClick");
	}
	
	public void OnClickSyncForce() {
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		
		uiRootMain.wallPanel.LockWithAnim();
		Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(this.ForceSyncResult);
	}
	
	private void ForceSyncResult(GameDataResponseBody body) {
		if(null == this.gameObject) {return;}
		if(!this.gameObject.activeSelf) {return;}
		
		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		
		uiRootMain.wallPanel.UnlockWithAnim();
		
		if(GameDataResponseStatus.SuccessLoadSave == body.status) {
			this.UpdateSavedDataSyncTime();
			uiRootMain.TryShowInterstitialAd();
		} else {
			if(GameDataResponseStatus.Conflicted == body.status) {
				uiRootMain.WhenCloudSyncConflict(body);
			} else {
				uiRootMain.commonPopup.Open("POPUP_PLAY_DATA_SYNC_FAILUE");
			}
		}
	}

	/// <summary>
	/// 언어가 변경되면 동기화 할 대상 시간 표시 업데이트.
	/// </summary>
	public void OnChangedLang() {
		this.UpdateSavedDataSyncTime();
	}

	//화면해상도 
	public bool TrySetResolution(int width , int height) {
		Resolution curResolution = Screen.currentResolution;
		if(curResolution.width == width && curResolution.height == height)	{return false;}
		
		Screen.SetResolution(width , height , true);

		PopupTableData popupData = Singleton<GameMgr>.Instance.dataMgr.GetPopupTableData("POPUP_TRY_SET_RESOLUTION");
		string title = Singleton<GameMgr>.Instance.dataMgr.GetLang(popupData.titleKey);
		string context = Singleton<GameMgr>.Instance.dataMgr.GetLang(popupData.contentKey);

		UIRootMain uiRootMain = this.GetComponentInParent<UIRootMain>();
		if(uiRootMain.commonPopup.Open("POPUP_TRY_SET_RESOLUTION" , title , context)) {
			uiRootMain.commonPopup.onClose += ()=>{
				Screen.SetResolution(curResolution.width , curResolution.height , true);
			};
			
			uiRootMain.commonPopup.onConfirm += ()=>{
				Singleton<GameMgr>.Instance.slMgr.SetResolution(Screen.currentResolution.width , Screen.currentResolution.height);
			};
			
			uiRootMain.commonPopup.onFinish += () => { this.UpdateCurrentGraphicOption(); };

			uiRootMain.commonPopup.StartCoroutine(uiRootMain.commonPopup.CoroutineCountDown(5 , context));
		}

		return true;
	}

	//그래픽옵션상태 
	private void UpdateCurrentGraphicOption() {
		int width = Singleton<GameMgr>.Instance.slMgr.resolution.width;
		UIToggle graphicToggle = null;
		if(801 <= width) {
			graphicToggle = btnGraphicHigh.GetComponent<UIToggle>();
		} else if(481 <= width) {
			graphicToggle = btnGraphicMedium.GetComponent<UIToggle>();
		} else {
			graphicToggle = btnGraphicLow.GetComponent<UIToggle>();
		}
		
		graphicToggle.value = true;
	}
	
	//해상도조정버튼콜백 
	public void OnGraphicLow()		{this.TrySetResolution(480,  270);}
	public void OnGraphicMedium()	{this.TrySetResolution(800,  450);}
	public void OnGraphicHigh()		{this.TrySetResolution(1280, 720);}
	#endregion ===================================================
	//--------------------------------------
}
