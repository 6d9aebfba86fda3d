/*
 * Groups inspector references for a weapon's upgrade price and equip labels under one root.
 */
using UnityEngine;

[System.Serializable]
public class UIWeaponUpgradeFrame
{
    public GameObject goRoot;
    public UISprite spriteHardCurrency;
    public UISprite spriteSoftCurrency;
    public UILabel labelPrice; //  업그레이드 비용
    public UILabel labelEquip;
    public UILabel labelEquipped;
}
