using UnityEngine;

/// <summary>
/// Something a zombie dropped for the hero to pick up: soft currency, or a drop item (a heal, the damage-up,
/// a magazine) at the player's level of it. It can be picked up once it has landed.
/// </summary>
public class PropItem : MonoBehaviour
{
	public bool isPickable { get; protected set; }
	public int itemID { get; private set; }
	public int qty { get; private set; }

	public void Ready(int thatItemID, int thatQty)
	{
		itemID = thatItemID;
		qty = thatQty;
		isPickable = false;
		GHelper.ActionDropPropItem(GetComponent<Rigidbody>(), 3f);
		DG.Tweening.DOVirtual.DelayedCall(0.5f, () => { isPickable = true; });
	}

	void OnTriggerStay(Collider c)
	{
		if (isPickable && c.CompareTag("PlayerDamage"))
		{
			isPickable = false;
			Singleton<GameMgr>.Instance.stageMgr.PickUp(this, c.transform.parent.GetComponent<HeroPropertyCache>());
		}
	}
}
