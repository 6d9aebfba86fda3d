/*
 * Fills a character screen with the equipped weapon slots and the hero's level, EXP and combat
 * stats, all read from the GameMgr singleton's save and data managers. OnEnable collapses the
 * bottom menu, pushes a navigation entry whose back action re-clicks the character button, and
 * then fills the weapons and stats. OnDisable stops any sticker tweens still running.
 * SettingEquippedWeapons is static and carries a running action count through each slot's sticker
 * animation, and OnChangedLang reruns it to refresh the localized weapon names.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class UICharacterPanel : MonoBehaviour {
  public UIWeaponPanelElement[] weaponElements;
  public UILabel labelLevel;
  public UILabel labelEXP;
  public UIProgressBar barEXP;
  public UILabel labelHP;
  public UILabel labelCRTRate;
  public UILabel labelReload;
  public UILabel labelKick;

  void OnEnable() {
    UIRootMain root = GetComponentInParent<UIRootMain>();
    root.uiBottomMenu.MenuDown();
    root.navi.Push(gameObject.GetInstanceID(), null, () =>
    {
      root.goBtnCharacter.SendMessage("OnClick");
    });

    SettingEquippedWeapons(weaponElements, 0);
    SettingStatus();
  }
  void OnDisable() {
    foreach(var iter in weaponElements) {
      iter.sticker.DOKill();
    }
  }
  /// <summary>
  /// Returns thatActionCount unchanged when there is no save manager. Otherwise, each slot whose
  /// weapon can be upgraded now passes the running count to DOTweenSticker and keeps the result.
  /// </summary>
  public static int SettingEquippedWeapons(UIWeaponPanelElement[] weaponElements, int thatActionCount) {
    int actionCount = thatActionCount;
    if (Singleton<GameMgr>.Instance.sgMgr == null) {
      return actionCount;
    }

    for (int i = 0; i < weaponElements.Length; i++) {
      GameEnums gameEnums = GameEnumUtil.StringToEnum(weaponElements[i].slotName);
      string sk = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot(gameEnums);
      // isSet stays true only while the slot has no usable item, so the Exit block clears the
      // element for an empty slot key or a key with no inventory item. Later jumps to Exit leave
      // the filled weapon in place.
      bool isSet = true;
      if (string.IsNullOrEmpty(sk) == true) {
        goto Exit;
      }

      InvItem invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK(sk);
      if (invItem == null) {
        goto Exit;
      }

      isSet = false;
      ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(invItem.id);
        
      // The sprite is first sized to the new image's native size and then locked to its height
      // ratio, so setting the height to 160 scales the width to match.
      weaponElements[i].sprite.type = UIBasicSprite.Type.Simple;
			weaponElements[i].sprite.keepAspectRatio = UIBasicSprite.AspectRatioSource.Free;
			weaponElements[i].sprite.spriteName = itemData.img;
      weaponElements[i].sprite.MakePixelPerfect ();
      weaponElements[i].sprite.keepAspectRatio = UIBasicSprite.AspectRatioSource.BasedOnHeight;

      weaponElements[i].sprite.height	= 160;

      weaponElements[i].labelName.text = GHelper.TryStringFormat("{0}", 
        Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.nk));
      weaponElements[i].labelLevel.gameObject.SetActive(true);
      weaponElements[i].labelLevelNum.text = GHelper.TryStringFormat("{0}", invItem.lv);
      weaponElements[i].sticker.spriteSticker.gameObject.SetActive(false);

      int limitLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponMaxLv(invItem.id);
      if (invItem.lv >= limitLv) {
        goto Exit;
      }
      WeaponLv wpLvData = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv(invItem.id, invItem.lv);
      // Only a weapon below its max level whose upgrade price fits the held amount of its
      // paymentType currency reaches the sticker. For example, a price of 500 with 300 soft
      // currency held jumps to Exit.
      if (wpLvData.paymentType == GameEnums.eSoftCurrency && 
        wpLvData.upgradePrice.GetValue() > Singleton<GameMgr>.Instance.sgMgr.softCurrency) {
        goto Exit;
      }
      else if (wpLvData.paymentType == GameEnums.eHardCurrency && 
        wpLvData.upgradePrice.GetValue() > Singleton<GameMgr>.Instance.sgMgr.hardCurrency) {
        goto Exit;
      }
      // An unfinished sequence is killed first so that a refresh does not stack a second animation
      // on the same sticker.
      if (weaponElements[i].sticker.sequence != null && 
        weaponElements[i].sticker.sequence.IsComplete() == false) {
        weaponElements[i].sticker.sequence.Kill();
      }
      actionCount = weaponElements[i].sticker.DOTweenSticker(actionCount);

      Exit:
      if (isSet) {
        weaponElements[i].sprite.spriteName = string.Empty;
        weaponElements[i].labelName.text = string.Empty;
        weaponElements[i].labelLevel.gameObject.SetActive(false);
        weaponElements[i].labelLevelNum.text = string.Empty;
        weaponElements[i].sticker.spriteSticker.gameObject.SetActive(false);
      }
    }

    return actionCount;
  }
  private void SettingStatus() {
    if (null == Singleton<GameMgr>.Instance.dataMgr) {
      return;
    }

    HeroProperty hero = Singleton<GameMgr>.Instance.dataMgr.GetHeroByID(Singleton<GameMgr>.Instance.sgMgr.heroID);
    HeroLv baseLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(Singleton<GameMgr>.Instance.sgMgr.heroLv-1);
    HeroLv cachedLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(Singleton<GameMgr>.Instance.sgMgr.heroLv);

    labelLevel.text = GHelper.TryStringFormat("{0}", Singleton<GameMgr>.Instance.sgMgr.heroLv);

    // EXP is shown as progress within the current level. For example, a floor of 100, a current
    // row of 250 and heroEXP of 160 give "60/150" and a bar of 0.4. When baseLv is null, the raw
    // totals are used.
    long maxExp = cachedLv.accExpReq;
    long cachedExp = Singleton<GameMgr>.Instance.sgMgr.heroEXP;
    if (baseLv != null) {
      cachedExp = Singleton<GameMgr>.Instance.sgMgr.heroEXP - baseLv.accExpReq;
      maxExp -= baseLv.accExpReq;
    }
    labelEXP.text = GHelper.TryStringFormat("{0}/{1}", cachedExp, maxExp);
    barEXP.value = cachedExp * 1f / maxExp;

    labelHP.text = GHelper.TryStringFormat("{0}", hero.hp + cachedLv.health);
    // critical is stored in tenths of a percent, so 25 shows "+2.5%". reloadRate is a fraction, so
    // 0.15 shows "+15.0%".
    labelCRTRate.text = GHelper.TryStringFormat("+{0:F1}%", cachedLv.critical * 0.1f);
    labelReload.text = GHelper.TryStringFormat("+{0:F1}%", cachedLv.reloadRate * 100);

    // 현재 슬롯 1 착용중인 근접의 정보를 갖는다.
    WeaponMeleeData melee = null;
    string slotMeleePrimarySK = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot(GameEnums.eSlotMeleePrimary);
    InvItem meleeInvItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK(slotMeleePrimarySK);
    if (meleeInvItem != null) {
      melee = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponMeleeData>(meleeInvItem.id);
    }

    labelKick.text = GHelper.TryStringFormat("{0}", melee.atk + cachedLv.meleeAtk);
  }
  public void OnChangedLang() {
    SettingEquippedWeapons(weaponElements, 0);
  }
}
