using System;
using System.Collections.Generic;

/// <summary>
/// The promotion pack now shown and until when, and the packs bought.
/// </summary>
[Serializable]
public class SavedPromotionData
{
	public int exposureItemID;
	public long exposureTime;
	public List<int> purcharseList = new List<int>();
}
