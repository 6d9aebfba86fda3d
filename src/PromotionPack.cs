using System.Collections.Generic;

/// <summary>
/// A promotion pack's row of the item table: the items it holds, the stages it is offered at, how long
/// it is shown and how long its grade then rests.
/// </summary>
public class PromotionPack : ItemData
{
	public int grade;
	public int minStageID;
	public int maxStageID;
	public long exposureTime;
	public long exposurePeriod;
	public List<ItemIDQty> packages = new List<ItemIDQty>();
}
