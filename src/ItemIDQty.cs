/// <summary>
/// An item id with a quantity: a pack's content, a mission's reward.
/// </summary>
public class ItemIDQty
{
	public int itemID;
	public SecurityInt qty = new SecurityInt();
}
