using System;
using System.Collections.Generic;
using OnePF;

/// <summary>
/// Real-money purchases through the store (OpenIAB): a purchase the store reports paid is consumed and
/// granted through GConsumer, then announced.
/// </summary>
public class Biller
{
	public event Action<bool, Purchase> onPurchaseResult = (success, purchase) => { };
	public event Action<bool, Purchase> onConsumeResultEvent = (success, purchase) => { };
	public event Action<bool> onRestorePurchasesResult = (success) => { };

	private BillerStatus _status;
	private Inventory _inventory;

	public void Ready()
	{
		OpenIAB.init();
		OpenIABEventManager.queryInventorySucceededEvent += (inventory) => { _inventory = inventory; };
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
		OpenIABEventManager.restoreSucceededEvent += () => { onRestorePurchasesResult(true); };
		OpenIABEventManager.restoreFailedEvent += (message) => { onRestorePurchasesResult(false); };
		ReSyncQuery();
	}

	public bool HasStatus(BillerStatus thatStatus)
	{
		return BillerStatus.eNone != (_status & thatStatus);
	}

	/// <summary>
	/// Asks the store again for every real-money product of the shop.
	/// </summary>
	public void ReSyncQuery()
	{
		List<string> skus = new List<string>();
		foreach (ProductItem product in Singleton<GameMgr>.Instance.dataMgr.products)
		{
			if (GameEnums.eRealCurrency == product.payType)
			{
				skus.Add(product.skuData.sku);
			}
		}
		OpenIAB.queryInventory(skus.ToArray());
	}

	public SkuDetails GetSKUDetails(string sku)
	{
		return (null == _inventory) ? null : _inventory.GetSkuDetails(sku);
	}

	/// <summary>
	/// Purchases the store holds unconsumed.
	/// </summary>
	public List<Purchase> GetAllPurchases()
	{
		return (null == _inventory) ? new List<Purchase>() : _inventory.GetAllPurchases();
	}

	public void PurchaseProduct(string sku)
	{
		_status |= BillerStatus.eNeedToConfirmByPurchase;
		OpenIAB.purchaseProduct(sku);
	}

	public void RestoreTransactions()
	{
		OpenIAB.restoreTransactions();
	}

	private void OnPurchaseSucceeded(Purchase purchase)
	{
		_status &= ~BillerStatus.eNeedToConfirmByPurchase;
		_status |= BillerStatus.eNeedToConsumeByPurchase;
		OpenIAB.consumeProduct(purchase);
	}

	private void OnPurchaseFailed(int errorCode, string message)
	{
		_status &= ~BillerStatus.eNeedToConfirmByPurchase;
		onConsumeResultEvent(false, null);
		onPurchaseResult(false, null);
	}

	/// <summary>
	/// The goods are granted before anyone hears of the purchase.
	/// </summary>
	private void OnConsumeSucceeded(Purchase purchase)
	{
		_status &= ~BillerStatus.eNeedToConsumeByPurchase;
		bool granted = GConsumer.ConsumeByOnePFSKU(purchase);
		onConsumeResultEvent(granted, purchase);
		onPurchaseResult(granted, purchase);
	}
}
