/*
 * Defines the internal callbacks an ad wrapper raises on load, load failure, open, closing, closed
 * and leaving the application.
 */
namespace GoogleMobileAds.Common {
    using GoogleMobileAds;
    using GoogleMobileAds.Api;

    internal interface IAdListener {
        void FireAdLoaded();
        void FireAdFailedToLoad(string message);
        void FireAdOpened();
        void FireAdClosing();
        void FireAdClosed();
        void FireAdLeftApplication();
    }
}
