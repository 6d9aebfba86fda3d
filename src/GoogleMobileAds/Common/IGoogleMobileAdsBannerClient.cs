namespace GoogleMobileAds.Common {
  using GoogleMobileAds.Api;

  // This is the interface that must be implemented by any underlying Google
  // Mobile Ads SDK wrapper.
  internal interface IGoogleMobileAdsBannerClient {
    // Creates a BannerView.
    void CreateBannerView(string adUnitId, AdSize adSize,
                          AdPosition position);

    // Loads an ad.
    void LoadAd(AdRequest request);

    // Shows the ad.
    void ShowBannerView();

    // Hides the ad.
    void HideBannerView();

    // Destroy the banner view.
    void DestroyBannerView();
  }
}
