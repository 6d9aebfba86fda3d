/*
 * Rebuilds the weapon list for one slot type. It clears the grid, creates one item for each
 * weapon-shop product whose slot matches, and wires each item's selected and equipped events to
 * the parent UIWeaponPanel. One frame later it clicks an item: the requested ID if positive,
 * otherwise the equipped item, otherwise the first child.
 */
using UnityEngine;
using System.Collections;

public class UIWeaponScrollView : MonoBehaviour {
	public GameObject prefabUIWeaponItem = null;

	public UIGrid grid;
	
	public void ViewWeaponItems( GameEnums thatSlotType, int selectedItemID) {
		if (null == Singleton<GameMgr>.Instance.dataMgr) {
			return;
		}
		
		var uiWeaponPanel = this.GetComponentInParent<UIWeaponPanel>();

		// 현재 표시된 것들을 모두 클리어한다.
		foreach (Transform t in this.grid.transform) {
			t.gameObject.SetActive( false);
			Object.Destroy( t.gameObject);
		}
		
		foreach (ProductItem pitem in Singleton<GameMgr>.Instance.dataMgr.products ) {
			if ( pitem.placeType != GameEnums.eShopWeapon) {
				continue;
			}
			
			ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>( pitem.itemID);
			
			// 선택된 슬롯타입하고 다르면 무시.
			if ( thatSlotType != itemData.st) {
				continue;
			}
			GameObject uiWeaponItem = Instantiate( this.prefabUIWeaponItem, Vector3.zero, Quaternion.identity);
			uiWeaponItem.transform.SetParent( this.grid.transform);
			uiWeaponItem.transform.localScale = Vector3.one;
			
			UIWeaponItem script = uiWeaponItem.GetComponent<UIWeaponItem>();
			// These subscriptions are what report each item's selection and equip state back to
			// the panel.
			script.onSelected += uiWeaponPanel.OnSelectedWeaponItem;
			script.onEquipped += uiWeaponPanel.OnEquippedWeaponItem;
			script.Ready( pitem);
		}
		this.grid.Reposition();

        StartCoroutine(TaskSelectWeaponItem(selectedItemID));
	}

    IEnumerator TaskSelectWeaponItem(int selectedItemID)
    {
       	// Waiting a frame lets the destroyed items leave the grid before the selection search.
       	yield return null;
        // A positive ID clicks the item with that itemID, if one exists. Otherwise the item
        // showing its equipped sprite is clicked, and the first child is clicked only if no item
        // is equipped.
        if (0 < selectedItemID)
        {
            UIWeaponItem[] uiWeaponItems = this.grid.GetComponentsInChildren<UIWeaponItem>(true);
            foreach (UIWeaponItem weaponItem in uiWeaponItems)
            {
                if (weaponItem.productItem.itemID == selectedItemID)
                {
                    weaponItem.gameObject.SendMessage("OnClick");
                    break;
                }
            }
        }
        else
        {
            UIWeaponItem[] uiWeaponItems = this.grid.GetComponentsInChildren<UIWeaponItem>(true);
            foreach (UIWeaponItem weaponItem in uiWeaponItems)
            {
                if (weaponItem.spriteEquipped.gameObject.activeSelf == true)
                {
                    weaponItem.gameObject.SendMessage("OnClick");
                    yield break;
                }
            }

            if (0 < this.grid.transform.childCount)
            {
                var firstTransform = this.grid.transform.GetChild(0);
                if (null != firstTransform)
                {
                    firstTransform.gameObject.SendMessage("OnClick");
                }
            }
        }
    }
}
