/*
 * Declares a purchase result that exposes a product ID and a FinishPurchase step.
 */
namespace GoogleMobileAds.Api
{
	public interface IInAppPurchaseResult
	{
		void FinishPurchase ();
		string ProductId { get; }
	}
}
