using System;

/// <summary>
/// An equipped-weapon slot on a screen: the slot (a GameEnums name), its icon, name and level, and its
/// sticker.
/// </summary>
[Serializable]
public class UIWeaponPanelElement
{
	public string slotName;
	public UISprite sprite;
	public UILabel labelName;
	public UILabel labelLevel;
	public UILabel labelLevelNum;
	public UIStickerElement sticker;
}
