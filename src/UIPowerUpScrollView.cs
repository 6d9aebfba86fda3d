/*
 * Rebuilds the power-up list. ViewPowerUpItems clears the grid and adds one UIPowerUpItem for each
 * item pack whose properties fall in the given range. It wires each item's click to the parent
 * UIPowerUpPanel and lays the grid out. A frame later SelectCoroutine clicks the middle item so
 * the panel shows a selection.
 */
using UnityEngine;
using System.Collections;

public class UIPowerUpScrollView : MonoBehaviour
{
	public GameObject	prefabPowerUpItem;
	public UIGrid		grid;

	public void ViewPowerUpItems(GameEnums cateBegin, GameEnums cateEnd)
	{
		if(null == Singleton<GameMgr>.Instance.dataMgr)
		{
			return;
		}

		foreach(Transform child in grid.transform)
		{
			// Deactivating hides each old child at once, since Destroy only takes effect at the
			// end of the frame.
			child.gameObject.SetActive(false);
			Destroy(child.gameObject);
		}

		UIPowerUpPanel powerUpPanel							= GetComponentInParent<UIPowerUpPanel>();
		Singleton<GameMgr>.Instance.dataMgr.ForEachItemPack((ItemData itemData) =>
		{
			if(false == itemData.HasPropertyByRange(cateBegin, cateEnd))
			{
				return;
			}

			GameObject goPowerUpItem				= GameObject.Instantiate(prefabPowerUpItem, Vector3.zero, Quaternion.identity);
			goPowerUpItem.transform.SetParent(grid.transform);
			goPowerUpItem.transform.localScale	= Vector3.one;

			UIPowerUpItem powerUpItem			= goPowerUpItem.GetComponent<UIPowerUpItem>();
			powerUpItem.Ready(itemData);
			// Each new item is subscribed once, as it is freshly made.
			powerUpItem.onClickPowerUpItem += powerUpPanel.OnClickPowerUpItem;
		});

		grid.Reposition();
		StartCoroutine(SelectCoroutine());
	}

	public System.Collections.IEnumerator SelectCoroutine()
	{
		yield return null;

		// Selects the middle child, where 5 children give index 2. Waiting one frame lets the
		// destroyed children leave the hierarchy first. With no children, nothing is selected.
		int	childIndex							= Mathf.FloorToInt(grid.transform.childCount * 0.5f);
		Transform firstChild					= (0 < grid.transform.childCount) ? grid.transform.GetChild(childIndex) : null;
		if(null != firstChild)
		{
			firstChild.gameObject.SendMessage("OnClick");
		}
	}
}
