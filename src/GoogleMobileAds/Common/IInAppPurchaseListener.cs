/*
 * Declares internal callbacks for a finished purchase and an SKU validity check.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
  internal interface IInAppPurchaseListener
  {
    void FireOnInAppPurchaseFinished (IInAppPurchaseResult result);
    bool FireIsValidPurchase (string sku);
  }
}
