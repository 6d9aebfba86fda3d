/*
 * Serializable pairing of a shop UI button with its shop type name.
 */
using UnityEngine;

[System.Serializable]
public class UIShopCategory {
	public UIButton btn;
	public string shopTypeName;
}
