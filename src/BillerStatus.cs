/// <summary>
/// The biller's phases, as bits: a purchase waits for the store's answer, then for its consumption.
/// </summary>
public enum BillerStatus
{
	eNone = 0,
	eNeedToConfirmByPurchase = 1,
	eNeedToConsumeByPurchase = 2
}
