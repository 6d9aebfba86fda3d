namespace GoogleMobileAds.Common {
  using GoogleMobileAds;
  using GoogleMobileAds.Api;

  // This is the interface that must be implemented by any underlying Google
  // Mobile Ads SDK wrapper.
  internal interface IGoogleMobileAdsInterstitialClient {
    // Creates an interstitial ad.
    void CreateInterstitialAd(string adUnitId);

    // Loads an interstitial ad.
    void LoadAd(AdRequest request);

    // Determines whether an ad has been loaded.
    bool IsLoaded();

    // Shows an interstitial ad.
    void ShowInterstitial();

    // Destroys the interstitial ad.
    void DestroyInterstitial();

    // Set in-app-purchase key and listener.
    void SetInAppPurchaseParams(IInAppPurchaseListener listener,
                                string androidPublicKey);
  }
}
