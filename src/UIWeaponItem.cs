/*
 * Shows one shop weapon entry: its picture, localized name and category, and either its lock state
 * or its level and equipped mark. Ready stores the product and draws it through UpdateInfo, which
 * reads item data from the data manager and ownership from the save manager's inventory. Clicks
 * and a detected equipped state are reported to listeners through onSelected and onEquipped.
 */
using UnityEngine;

public class UIWeaponItem : MonoBehaviour 
{
    public UISprite spriteWeapon;
    public UILabel labelWeaponName;
    public UILabel labelWeaponCate;
    public UILabel labelLevelText;
    public UILabel labelLevelQty;
    public UISprite spriteLocked;
    public UISprite spriteStar;
    public UILabel labelStarQty;
    public UISprite spriteEquipped;

    /// <summary>
    /// Both events start with empty handlers, so they can be raised with no listeners.
    /// </summary>
    public event System.Action<UIWeaponItem, bool> onSelected = (a,b) => { };
    public event System.Action<UIWeaponItem, bool> onEquipped = (a, b) => { };

    public ProductItem productItem { get; private set; }

    public void Ready(ProductItem thatProductItem)
    {
        this.productItem = thatProductItem;
        UpdateInfo ();
    }

    public void UpdateInfo()
    {
        // Nothing is drawn without a product or matching item data.
        if (null == productItem)
            return;

        var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(productItem.itemID);
        if (null == itemData)
            return;

        // Free aspect lets MakePixelPerfect set the native size; locking the aspect to height then
        // scales it to 300 high at the same ratio, e.g. 200x100 becomes 600x300.
        spriteWeapon.type = UIBasicSprite.Type.Simple;
        spriteWeapon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        spriteWeapon.spriteName = itemData.img;
        spriteWeapon.MakePixelPerfect ();
        spriteWeapon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        spriteWeapon.height = 300;

        SettingNameAndCate (itemData);

        InvItem invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID (productItem.itemID);

        if (null == invItem) {
            labelLevelQty.enabled = false;
            labelLevelText.enabled = false;
            spriteEquipped.gameObject.SetActive (false);

            // Not owned: no level or equipped mark, and the lock depends on required stars.
            int starCount = 0;
            WeaponRangeData wrData = itemData as WeaponRangeData;
            starCount = wrData.reqStar;
            // Unlocked once completed missions reach the required stars: reqStar 3 with 3
            // completions unlocks; with 2 it stays locked and shows 3.
            if (starCount <= Singleton<GameMgr>.Instance.sgMgr.CountCompletionMission ()) {
                spriteLocked.gameObject.SetActive (false);
            } else {
                spriteLocked.enabled = true;
                spriteLocked.gameObject.SetActive (true);
                labelStarQty.text = GHelper.TryStringFormat ("{0}", starCount);
            }
        } else {
            labelLevelQty.enabled = true;
            labelLevelText.enabled = true;
            spriteLocked.enabled = false;
            spriteLocked.gameObject.SetActive (false);
            spriteEquipped.gameObject.SetActive (false);

			int lv = 1;
			if (invItem != null) {
				lv = invItem.lv;
			}
			int weaponMaxLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponMaxLv (productItem.itemID);
			// E.g. level 3 of max 10 shows "3 / 10".
			labelLevelQty.text = GHelper.TryStringFormat ("{0} / {1}", lv, weaponMaxLv);
            // The mark shows only when the slot for the item's st holds this inventory item's sk,
            // and onEquipped is raised only then.
            var equippedSerial =  Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot(itemData.st);
            if(!string.IsNullOrEmpty(equippedSerial))
            {
                if(equippedSerial==invItem.sk)
                {
                    spriteEquipped.gameObject.SetActive(true);
                    onEquipped(this, true);
                }
            }
        }
    }

    /// <summary>
    /// NGUI's click message; reports the selection with false.
    /// </summary>
    void OnClick()
    {
        onSelected (this, false);
    }

    public void SettingNameAndCate(ItemData itemData)
    {
        labelWeaponName.text = Singleton<GameMgr>.Instance.dataMgr.GetLang (itemData.nk);
        
        // The gun range is tried first and the throw range only if that yields eUnkown; the enum's
        // name then serves as the language key.
        var typeByRange = itemData.GetPropertyByRange (GameEnums.eGunBegin, GameEnums.eGunEnd);
        if (typeByRange == GameEnums.eUnkown) {
            typeByRange = itemData.GetPropertyByRange (GameEnums.eThrowBegin, GameEnums.eThrowEnd);
        }
        
        labelWeaponCate.text = Singleton<GameMgr>.Instance.dataMgr.GetLang (typeByRange.ToString ());
    }

    /// <summary>
    /// A language change refreshes only the name and category text.
    /// </summary>
    public void OnChangedLang()
    {
        if (null == productItem)
            return;

        var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(productItem.itemID);
        if (null != itemData) {
            SettingNameAndCate (itemData);
        }
    }
}
