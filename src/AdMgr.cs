/*
 * Drives Google Mobile Ads banners and interstitials from a Unity MonoBehaviour. Start sets the
 * throttling values and the ad unit IDs, and callers then request, show, hide or destroy a bottom
 * smart banner and a top medium-rectangle banner, each built once until destroyed. Interstitial
 * display runs through one coroutine slot, so only one show attempt is active at a time.
 * Result-screen interstitials are gated by a pass counter and a minimum interval measured in
 * Time.time seconds. The forced path loads a fresh ad, polls until it can be shown and reports the
 * outcome to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdMgr : MonoBehaviour {
	// https://developer.android.com/studio/publish/ad-id.html


	public string ADMobUnitIDForRewardVideo { get; private set; }
	public string ADMobUnitIDForInterstitial{ get; private set; }
	public string ADMobUnitIDForMiddleBanner{ get; private set; }
	public string ADMobUnitIDForBandBanner{ get; private set; }


	/// <summary>
	/// Time.time of the last result interstitial shown, and the minimum gap in seconds before
	/// another may be shown.
	/// </summary>
	public float lastShowTime { get; private set; }
	public float repeatShowTime { get; private set; }
	
	/// <summary>
	/// passCount rises with each TryIncreaseResultInterstitialCount call, has no upper bound and
	/// returns to 0 on a result show; result interstitials are allowed only once it reaches
	/// passMaxNum.
	/// </summary>
	public int passMaxNum { get; private set; }
	public int passCount { get; private set; }

	/// <summary>
	/// Holds the running interstitial coroutine, or null when none is running; both show paths
	/// refuse to start while it is set, and each coroutine clears it as its last step.
	/// </summary>
	Coroutine requestInterstitialAdCoroutine;



	// Use this for initialization
	void Start () {
		repeatShowTime = 90.0f;
		// Starting one interval in the past lets the first check pass at launch: at Time.time 0, 0
		// - (-90) = 90, and 90 > 90 is false, so no early return.
		lastShowTime = -repeatShowTime;
		passMaxNum = 3;
		// Starting at the maximum means the counter does not block the first result interstitial.
		passCount = passMaxNum;

		ConfigureADMob ();
	}



	#region ADMob

	/// <summary>
	/// Subscribes to the shared reward-video singleton while enabled; OnDisable removes the same
	/// seven handlers, so toggling the component does not stack duplicates.
	/// </summary>
	void OnEnable () {
		RewardBasedVideoAd.Instance.OnAdLoaded						+= OnAdMobRewardBasedVideoLoaded;
		RewardBasedVideoAd.Instance.OnAdFailedToLoad				+= OnAdMobRewardBasedVideoFailedToLoad;
		RewardBasedVideoAd.Instance.OnAdOpening					+= OnAdMobRewardBasedVideoOpened;
		RewardBasedVideoAd.Instance.OnAdStarted					+= OnAdMobRewardBasedVideoStarted;
		RewardBasedVideoAd.Instance.OnAdClosed					+= OnAdMobRewardBasedVideoClosed;
		RewardBasedVideoAd.Instance.OnAdRewarded					+= OnAdMobRewardBasedVideoRewarded;
		RewardBasedVideoAd.Instance.OnAdLeavingApplication		+= OnAdMobRewardBasedVideoLeftApplication;
	}

	void OnDisable() {
		RewardBasedVideoAd.Instance.OnAdLoaded					-= OnAdMobRewardBasedVideoLoaded;
		RewardBasedVideoAd.Instance.OnAdFailedToLoad				-= OnAdMobRewardBasedVideoFailedToLoad;
		RewardBasedVideoAd.Instance.OnAdOpening					-= OnAdMobRewardBasedVideoOpened;
		RewardBasedVideoAd.Instance.OnAdStarted					-= OnAdMobRewardBasedVideoStarted;
		RewardBasedVideoAd.Instance.OnAdClosed					-= OnAdMobRewardBasedVideoClosed;
		RewardBasedVideoAd.Instance.OnAdRewarded					-= OnAdMobRewardBasedVideoRewarded;
		RewardBasedVideoAd.Instance.OnAdLeavingApplication		-= OnAdMobRewardBasedVideoLeftApplication;
	}



	/// <summary>
	/// Must run before any Request call, because each BannerView and InterstitialAd takes its unit
	/// ID when constructed.
	/// </summary>
	void ConfigureADMob() {
		ADMobUnitIDForBandBanner = "ca-app-pub-0000000000000000/0000000001";
		ADMobUnitIDForMiddleBanner = "ca-app-pub-0000000000000000/0000000002";
		ADMobUnitIDForInterstitial = "ca-app-pub-0000000000000000/0000000003";
		ADMobUnitIDForRewardVideo = string.Empty;
	}

	BannerView bottomBannerView;
	int bottomBannerViewCount;

	/// <summary>
	/// Builds the bottom banner only if none exists, so repeated calls do nothing until
	/// DestroyBottomBanner clears the field; it is hidden right away and stays hidden until
	/// ShowBottomBanner.
	/// </summary>
	public void RequestBottomBanner() {
		if(bottomBannerView == null) {
			bottomBannerView = new BannerView(ADMobUnitIDForBandBanner, AdSize.SmartBanner, AdPosition.Bottom);
			bottomBannerView.OnAdLoaded					+= ADMobHandleAdLoaded;
			bottomBannerView.OnAdFailedToLoad			+= ADMobHandleAdFailedToLoad;
			bottomBannerView.OnAdOpening				+= ADMobHandleAdOpened;
			bottomBannerView.OnAdClosed					+= ADMobHandleAdClosing;
			bottomBannerView.OnAdClosed					+= ADMobHandleAdClosed;
			bottomBannerView.OnAdLeavingApplication		+= ADMobHandleAdLeftApplication;
			// Runs after the field is assigned, so the null check inside passes and the new view
			// is hidden.
			HideBottomBanner();
			bottomBannerViewCount = 0;
			bottomBannerView.LoadAd(ADMobCreateAdRequest());
		}
	}

	public void ShowBottomBanner() {
		if(bottomBannerView != null)
			bottomBannerView.Show();
	}

	public void HideBottomBanner() {
		if(bottomBannerView != null)
			bottomBannerView.Hide();
	}

	public void DestroyBottomBanner() {
		if(bottomBannerView != null) {
			bottomBannerView.Destroy();
			// Clearing the field lets the next RequestBottomBanner build and load a new view.
			bottomBannerView = null;
		}
	}

	BannerView mediumBannerView;

	public void RequestMediumBanner() {
		if(mediumBannerView == null) {
			mediumBannerView = new BannerView(ADMobUnitIDForMiddleBanner, AdSize.MediumRectangle, AdPosition.Top);
			mediumBannerView.OnAdLoaded					+= ADMobHandleAdLoaded;
			mediumBannerView.OnAdFailedToLoad			+= ADMobHandleAdFailedToLoad;
			mediumBannerView.OnAdOpening				+= ADMobHandleAdOpened;
			mediumBannerView.OnAdClosed					+= ADMobHandleAdClosing;
			mediumBannerView.OnAdClosed					+= ADMobHandleAdClosed;
			mediumBannerView.OnAdLeavingApplication		+= ADMobHandleAdLeftApplication;
			
			HideMediumBanner();
			mediumBannerView.LoadAd(ADMobCreateAdRequest());
		}
	}

	public void ShowMediumBanner() {
		if(mediumBannerView != null) {
			mediumBannerView.Show();
			
			// Only the bottom banner is hidden here; HideMediumBanner does not show it again, so
			// the caller must call ShowBottomBanner.
			if(bottomBannerView != null)
				bottomBannerView.Hide();
		}
	}

	public void HideMediumBanner() {
		if(mediumBannerView != null)
			mediumBannerView.Hide();
	}

	public void DestroyMediumBanner() {
		if(mediumBannerView != null) {
			mediumBannerView.Destroy();
			mediumBannerView = null;
		}
	}


	public void TryIncreaseResultInterstitialCount() {
		++passCount;
	}

	public void TryRequestResultInterstitialAd() {
		// Preloads an interstitial only once the counter allows a show, so
		// ShowResultInterstitialAd later finds an ad that is already loaded.
		if(passCount >= passMaxNum) {
			ADMobRequestInterstitial(ADMobUnitIDForInterstitial);
		}
	}
	
	public void HaveToShowInterstitial(Action<bool> callback) {
		// A running show attempt makes the callback receive false at once, without waiting.
		if(null != requestInterstitialAdCoroutine) {
			if(null != callback)
				callback(false);
			return;
		}
		requestInterstitialAdCoroutine = StartCoroutine(RoutineShowInterstitialByDuration(4f, callback));
	}

	/// <summary>
	/// First phase polls five times at duration/5; with 4f it checks at 0.8, 1.6, 2.4, 3.2 and 4.0
	/// seconds. The callback fires once with that result. On failure a second phase keeps polling
	/// 30 times at 0.33 s, about 9.9 s, and may still show a late ad without telling the callback.
	/// </summary>
	public IEnumerator RoutineShowInterstitialByDuration(float duration, Action<bool> callback) {
		ADMobRequestInterstitial(ADMobUnitIDForInterstitial);
		
		bool success = false;
		
		int divTime = 5;
		for(int i = 0; i<divTime; ++i) {
			yield return new WaitForSeconds(duration/divTime);
			success = ADMobShowInterstitial();
			
			if(success) {
				// The one-second wait keeps the slot occupied just after the ad is shown.
				yield return new WaitForSeconds(1f);
				break;
			}
		}
		if(null != callback) {
			callback(success);
			callback = null;
		}
		if(!success){
			for(int i=0; i<30; ++i) {
				yield return new WaitForSeconds(0.33f);
				if(ADMobShowInterstitial()) {
					yield return new WaitForSeconds(1f);
					break;
				}
			}
		}
		requestInterstitialAdCoroutine = null;
	}



	/// <summary>
	/// Three gates, in order: the pass counter, the time since the last result show, and a free
	/// coroutine slot.
	/// </summary>
	public void ShowResultInterstitialAd() {
		if(passCount < passMaxNum)
			return;

		if(repeatShowTime > (Time.time - lastShowTime))
			return;

		if(null != requestInterstitialAdCoroutine)
			return;

		requestInterstitialAdCoroutine = StartCoroutine(RoutineShowInterstitialByDuration2(3.0f));
	}
	
	/// <summary>
	/// Loads nothing itself and only shows an ad already loaded through
	/// TryRequestResultInterstitialAd. With 3.0 it checks at 0, 0.6, 1.2, 1.8 and 2.4 seconds; a
	/// successful show resets the counter and records the show time.
	/// </summary>
	IEnumerator RoutineShowInterstitialByDuration2(float duration) {
		for(int i = 0; i<5; ++i) {
			if(ADMobShowInterstitial()) {
				passCount = 0;
				lastShowTime = Time.time;
				break;
			}
			yield return new WaitForSeconds(duration/5.0f);
		}
		requestInterstitialAdCoroutine = null;
	}




	#region ADMob reward based video ad
	/// <summary>
	/// Each request destroys any existing interstitial first, so an ad that loaded but was never
	/// shown is discarded; the following null check is then always true.
	/// </summary>
	void ADMobRequestInterstitial(string unitID) {
		if(interstitialAd != null) {
			interstitialAd.Destroy();
			interstitialAd = null;
		}

		if(interstitialAd == null) {
			interstitialAd = new InterstitialAd(unitID);
			interstitialAd.OnAdLoaded					+= OnAdMobHandleInterstitialLoaded;
			interstitialAd.OnAdFailedToLoad				+= OnAdMobHandleInterstitialFailedToLoad;
			interstitialAd.OnAdOpening					+= OnAdMobHandleInterstitialOpened;
			interstitialAd.OnAdClosed					+= OnAdMobHandleInterstitialClosed;
			interstitialAd.OnAdLeavingApplication		+= OnAdMobHandleInterstitialLeftApplication;
			interstitialAd.LoadAd(ADMobCreateAdRequest());
		}
	}

	private InterstitialAd interstitialAd;

	/// <summary>
	/// Every banner and interstitial request carries the same keyword, the child-directed flag set
	/// to false and the background colour extra.
	/// </summary>
	AdRequest ADMobCreateAdRequest() {
		return new AdRequest.Builder()
			.AddKeyword("game")
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}


	/// <summary>
	/// True only when a loaded ad was actually shown; both polling coroutines depend on this to
	/// stop.
	/// </summary>
	bool ADMobShowInterstitial() {
		if(interstitialAd == null)
			return false;


		if(interstitialAd.IsLoaded()) {
			interstitialAd.Show();
			return true;
		}else
			return false;
	}

	void ADMobRequestRewardBasedVideo(string unitID) {
		// Unlike ADMobCreateAdRequest, this builds a request with no keyword or extras.
		AdRequest request = new AdRequest.Builder().Build();
		RewardBasedVideoAd.Instance.LoadAd(request,unitID);
	}

	/// <summary>
	/// Every ad event handler below has an empty body, so events are subscribed but change no
	/// state.
	/// </summary>
	public void OnAdMobHandleInterstitialLoaded(object sender, EventArgs args) {
	}
	public void OnAdMobHandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
	}
	public void OnAdMobHandleInterstitialOpened(object sender, EventArgs args) {
	}
	public void OnAdMobHandleInterstitialClosing(object sender, EventArgs args) {
	}
	public void OnAdMobHandleInterstitialClosed(object sender, EventArgs args) {
	}
	public void OnAdMobHandleInterstitialLeftApplication(object sender, EventArgs args) {
	}

	void OnAdMobRewardBasedVideoLoaded(object sender, EventArgs args) {
	}
	void OnAdMobRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
	}
	void OnAdMobRewardBasedVideoOpened(object sender, EventArgs args) {
	}
	void OnAdMobRewardBasedVideoStarted(object sender, EventArgs args) {
	}
	void OnAdMobRewardBasedVideoRewarded(object sender, Reward args) {
	}
	void OnAdMobRewardBasedVideoClosed(object sender, EventArgs args) {
	}
	void OnAdMobRewardBasedVideoLeftApplication(object sender, EventArgs args) {
	}

	public void ADMobHandleAdLoaded(object sender, EventArgs args) {
	}

	public void ADMobHandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
	}

	public void ADMobHandleAdOpened(object sender, EventArgs args) {
	}

	void ADMobHandleAdClosing(object sender, EventArgs args) {
	}

	public void ADMobHandleAdClosed(object sender, EventArgs args) {
	}

	public void ADMobHandleAdLeftApplication(object sender, EventArgs args) {
	}


	#endregion
	#endregion
}
