/*
 * Rebuilds the shop list for one placement type from dataMgr.products and selects its first tile.
 * ViewShopScrollView replaces the old tiles with one per visible product and hooks each tile to
 * the parent UIShopPanel's OnClickShopItem; SelectScrollViewItem then clicks the first tile a
 * frame later and clamps the scroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShopScrollView : MonoBehaviour
{
    public GameObject prefabShopItem;
    public UIGrid grid;


    public void ViewShopScrollView(GameEnums openedPlaceType)
    {
        foreach (Transform trChild in grid.transform)
        {
            // Deactivated first because Destroy takes effect only at the end of the frame.
            trChild.gameObject.SetActive(false);
            Destroy(trChild.gameObject);
        }
        var uiShopPanel = GetComponentInParent<UIShopPanel>();
        var dataMgr = Singleton<GameMgr>.Instance.dataMgr;
        int viewingIdx = 0;
        for (int i = 0; i < dataMgr.products.Count; ++i)
        {
            var pitem = dataMgr.products[i];
            if (openedPlaceType != pitem.placeType)
            {
                continue;
            }
            if (!IsViewProductItem(pitem))
            {
                continue;
            }
            var go = Instantiate(prefabShopItem, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(grid.transform);
            go.transform.localScale = Vector3.one;
            // viewingIdx counts only the tiles actually shown, so tiles sit side by side with no
            // gaps; the third shown tile is at 2 * cellWidth.
            go.transform.localPosition = new Vector3(grid.cellWidth * viewingIdx, 0, 0);
            var uiShopItem = go.GetComponent<UIShopItem>();
            uiShopItem.Ready(pitem, viewingIdx);
            uiShopItem.onClickShopItem += uiShopPanel.OnClickShopItem;
            ++viewingIdx;
        }
        StartCoroutine(SelectScrollViewItem(0));
    }


    public IEnumerator SelectScrollViewItem(int index)
    {
        // The one-frame wait lets the destroyed tiles leave the grid, so index 0 is the first new
        // tile.
        yield return null;
        Transform trChild = (index >= 0 && index < grid.transform.childCount) ? grid.transform.GetChild(index) : null;
        if (null != trChild)
        {
            trChild.gameObject.SendMessage("OnClick");
        }
        yield return null;

        GetComponent<UIScrollView>().RestrictWithinBounds(false, true, false);
    }


    /// <summary>
    /// Only recommend-placement products are filtered. They are hidden when their item data is
    /// missing, and promotion packs are hidden unless promotionMgr allows them.
    /// </summary>
    private bool IsViewProductItem(ProductItem pitem)
    {
        if (pitem.placeType == GameEnums.eShopRecommend)
        {
            var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(pitem.itemID);
            if (itemData == null)
            {
                return false;
            }
            if (itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin, GameEnums.ePromotionPackEnd))
            {
                if (!Singleton<GameMgr>.Instance.promotionMgr.IsViewPromotionPackage(pitem.itemID))
                {
                    return false;
                }
            }
        }
        return true;
    }
}
