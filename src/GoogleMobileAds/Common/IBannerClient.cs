using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// CreateBannerView makes the view that the other calls act on, so call it before LoadAd,
    /// ShowBannerView or HideBannerView. After DestroyBannerView, create a new view before using
    /// them again. Load failures arrive with AdFailedToLoadEventArgs.
    /// </summary>
    interface IBannerClient
    {
        // Raised when an ad is loaded into the banner view.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad fails to load into the banner view.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad is displayed full screen.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the ad is dismissed from full screen view.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad is about to leave the application (e.g. to go to the browser).
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a banner view.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Loads a banner ad.
        void LoadAd(AdRequest request);

        // Shows the banner ad.
        void ShowBannerView();

        // Hides the banner ad.
        void HideBannerView();

        // Destroys the banner view.
        void DestroyBannerView();
    }
}
