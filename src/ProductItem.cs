/// <summary>
/// One product of the shop: the item it gives and how much, where it is shown, and what it is paid with.
/// </summary>
public class ProductItem
{
	public int shopID;
	public int itemID;
	public GameEnums payType;
	public GameEnums placeType;
	public SecurityInt price = new SecurityInt();
	public SecurityInt qty = new SecurityInt();
	public int sale;
	public SkuData skuData = new SkuData();

	/// <summary>
	/// The store's product ids of a real-money product.
	/// </summary>
	public class SkuData
	{
		public string sku;
		public string skuForGooglePlay;
	}
}
