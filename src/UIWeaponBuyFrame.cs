/*
 * Groups the inspector references for a weapon's purchase price display.
 */
using UnityEngine;

[System.Serializable]
public class UIWeaponBuyFrame
{
    public GameObject goRoot;
    public UISprite spriteHardCurrency;
    public UISprite spriteSoftCurrency;
    public UILabel labelPrice; // 구매 비용
}
