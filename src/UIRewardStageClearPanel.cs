/*
 * Two serializable holders of widget references, set in the Unity inspector: one for a mission row
 * with its star and reward, one for a recommended weapon entry.
 */
using UnityEngine;

[System.Serializable]
public class UIMissionField
{
	public int missionID;
	public UISprite spriteStar;
	public UILabel labelMissionName;

	public UISprite spriteHardCurrency;
	public UISprite spriteSoftCurrency;
	public UILabel labelQty;
}

[System.Serializable]
public class UIRecommendWeaponElement
{
	public UISprite spriteWeapon;
	public UILabel labelWeapon;
	public UISprite spriteLocked;
	public UILabel labelStar;
	public UILabel labelLv;
	public UIStickerElement stickerPurchasable;
	public UIStickerElement stickerEquippable;
}
