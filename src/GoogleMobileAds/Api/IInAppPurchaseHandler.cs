namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Implementers supply both purchase callbacks and the Android store key.
	/// </summary>
	public interface IInAppPurchaseHandler
	{
		void OnInAppPurchaseFinished (IInAppPurchaseResult result);
		bool IsValidPurchase (string sku);
		// Returns your Google Play license key.
		string AndroidPublicKey { get; }
	}
}
