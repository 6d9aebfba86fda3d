/*
 * Runs the weapon screen. A category click asks the scroll view to list items for one slot type,
 * and each item calls back when it is selected or reports that it is equipped. Selecting an item
 * shows the buy frame for an unowned weapon or the upgrade frame for an owned one, then refreshes
 * the stat bars. Buy and upgrade check stars and currency, open popups that can lead to the shop,
 * then pay through the save manager and redraw. Shortcut handlers store a category index and an
 * item ID, then send OnClick to the root weapon button. OnEnable clicks the stored category a
 * frame later, and OnClickWeaponCategory hands the stored ID to the scroll view once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Weapon screen: keeps the item shown in the buy/upgrade frames (_selectedItem) apart from the one
/// last reported as equipped (_equippedItem).
/// </summary>
public class UIWeaponPanel : MonoBehaviour {

	private UIWeaponItem _selectedItem = null;
	private UIWeaponItem _equippedItem = null;
	/// <summary>
	/// An item to preselect on the next category listing. OnClickWeaponCategory resets it to -1,
	/// and the scroll view treats values of 0 or less as "select the equipped item or the first
	/// one".
	/// </summary>
	private int selectedItemID		 = -1;
	/// <summary>
	/// An index into btnWeaponCate. It is kept across enables, so reopening the screen returns to
	/// the last category.
	/// </summary>
	private int selectedWeaponCateIndex = 0;

	public UIWeaponScrollView weaponScrollView;
	
	public UIButton[] btnWeaponCate	= null;
	public UIWeaponUpgradeFrame uiUpgradeFrame = null;
	public UIWeaponBuyFrame uiBuyFrame		 = null;
	public UILabel labelStarQty			 = null;

	public WeaponStatusForUI weaponStatusForUI = null;

	/// <summary>
	/// Both item references are cleared because the grid is rebuilt on each category click, and
	/// items from an earlier visit are destroyed.
	/// </summary>
	void OnEnable() {
		_selectedItem = null;
		_equippedItem = null;
		// Set Active Of BottomMenu.
		UIRootMain root = GetComponentInParent<UIRootMain>();
		root.uiBottomMenu.MenuDown();

		// Navigaton. Push
		root.navi.Push(this.gameObject.GetInstanceID(), null, ()=>{
			root.goBtnWeapon.SendMessage("OnClick");
		});

		// Set Star Count.
		if ( Singleton<GameMgr>.Instance.sgMgr != null) {
			this.labelStarQty.text = GHelper.TryStringFormat("{0}", Singleton<GameMgr>.Instance.sgMgr.CountCompletionMission());
		}
		
		// Set Weapon Status.
		var completeTweens = this.weaponStatusForUI.labelDamageTween.gameObject.GetComponents<UITweener>();
		// The last tweener on the "+N" damage label hides that label when it finishes, so the
		// upgrade popup clears itself. The label starts hidden.
		if ( completeTweens != null) {
			completeTweens[ completeTweens.Length - 1].SetOnFinished( ()=>{
				this.weaponStatusForUI.labelDamageTween.gameObject.SetActive(false);
			});
		}
		this.weaponStatusForUI.labelDamageTween.gameObject.SetActive(false);
		StartCoroutine( SelectCateCoroutine());
	}

	public IEnumerator SelectCateCoroutine() {
		// The category click is deferred one frame after enable.
		yield return null;
		if ( this.btnWeaponCate != null && 0 < this.btnWeaponCate.Length) {
			// This simulates a click on the stored category button, which goes on to list that
			// category's items.
			this.btnWeaponCate[ this.selectedWeaponCateIndex].gameObject.SendMessage("OnClick");
		}
	}

	/// <summary>
	/// isBeginTween only controls the sprite tween. Callers pass true after an equip or an upgrade.
	/// </summary>
	public void OnSelectedWeaponItem(UIWeaponItem weaponItem, bool isBeginTween) {
		// isChange is always true, so labelEquipped below simply follows isEquipped.
		bool isChange = true;

		_selectedItem = weaponItem;

		// Get Inventory Item.
		InvItem invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(this._selectedItem.productItem.itemID);
		// The item is not in the inventory, so the buy frame shows one currency icon matching the
		// product's pay type, plus the product price.
		if ( invItem == null) {
			this.uiBuyFrame.goRoot.SetActive( true);
			this.uiUpgradeFrame.goRoot.SetActive( false);

			this.uiBuyFrame.spriteHardCurrency.enabled = (GameEnums.eHardCurrency == this._selectedItem.productItem.payType);
			this.uiBuyFrame.spriteSoftCurrency.enabled = (GameEnums.eSoftCurrency == this._selectedItem.productItem.payType);
			this.uiBuyFrame.labelPrice.text = GHelper.TryStringFormat("{0}", this._selectedItem.productItem.price.GetValue());
		} else {
			this.uiBuyFrame.goRoot.SetActive( false);
			this.uiUpgradeFrame.goRoot.SetActive( true);

			// Get WeaponLv Data.
			WeaponLv weaponLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv( invItem.id, invItem.lv);

			this.uiUpgradeFrame.spriteHardCurrency.enabled = (GameEnums.eHardCurrency == weaponLv.paymentType);
			this.uiUpgradeFrame.spriteSoftCurrency.enabled = (GameEnums.eSoftCurrency == weaponLv.paymentType);
			this.uiUpgradeFrame.labelPrice.text = GHelper.TryStringFormat("{0}", "Max");
			
			// Check UpgradePrice.
			if ( weaponLv != null && invItem.lv < Singleton<GameMgr>.Instance.dataMgr.GetWeaponMaxLv( invItem.id)) {
				this.uiUpgradeFrame.labelPrice.text = GHelper.TryStringFormat("{0}", weaponLv.upgradePrice.GetValue());
			}
			
			// is Equip or Equipped.
			var isEquipped = Singleton<GameMgr>.Instance.sgMgr.IsEquipped( invItem.sk); 
			// The Equip label shows only for an item that is not equipped.
			this.uiUpgradeFrame.labelEquip.enabled = (isEquipped == false);
			this.uiUpgradeFrame.labelEquipped.enabled = (isChange == isEquipped);
		}

		if ( isBeginTween == true) {
			GHelper.BeginUITweener(  weaponItem.spriteWeapon.gameObject);
		}
		// SettingWeaponStatus reads _selectedItem, so it must run after the assignment above.
		SettingWeaponStatus();
	}

	/// <summary>
	/// This only records which item reported itself as equipped. The same instance reported twice
	/// is ignored.
	/// </summary>
	public void OnEquippedWeaponItem(UIWeaponItem equippedItem, bool isBeginTween) {
		if (null != _equippedItem && _equippedItem.GetInstanceID() == equippedItem.GetInstanceID()) {
			return;
		}
		_equippedItem = equippedItem;
	}

    public void OnClickEquip() {
        if (null == this._selectedItem)
            return;

		// The call does nothing when the selected item is already the equipped one, or when it is
		// not owned.
		if (null != this._equippedItem && this._equippedItem.GetInstanceID() == this._selectedItem.GetInstanceID()) {
			return;
		}
		
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(this._selectedItem.productItem.itemID);
		if ( invItem == null) {
			return;
		}
		Singleton<GameMgr>.Instance.sgMgr.EquipToSlot( invItem.sk);

		// Set Status.
		this.uiUpgradeFrame.labelEquip.enabled = false;
		this.uiUpgradeFrame.labelEquipped.enabled = true;

		// Update *UIWeaponItem*'s Info.
		if ( this._equippedItem != null) {
			this._equippedItem.UpdateInfo();
		}
		this._selectedItem.UpdateInfo();

		// This redraws the frames and stats for the same selection.
		OnSelectedWeaponItem( this._selectedItem, true);
    }

	/// <summary>
	/// Checks run in order: already owned, not enough completed missions for reqStar, not enough
	/// hard currency, not enough soft currency. The first check that fails opens its popup, and
	/// confirming the currency popups opens the matching shop category.
	/// </summary>
	public void OnClickBuy() {
		if (null == this._selectedItem)
			return;

		var weaponItem = this._selectedItem;
		var pitem = weaponItem.productItem;
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID( pitem.itemID);
		if ( invItem != null) {
			return;
		}
		
		var range = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>( pitem.itemID);
		if( range.reqStar > Singleton<GameMgr>.Instance.sgMgr.CountCompletionMission()) {
			UIRootMain root = this.GetComponentInParent<UIRootMain>();
			root.commonPopup.Open("POPUP_NEED_STAR", null);
		} else if( pitem.payType == GameEnums.eHardCurrency && Singleton<GameMgr>.Instance.sgMgr.hardCurrency < pitem.price.GetValue()) {
			UIRootMain root = this.GetComponentInParent<UIRootMain>();
			root.commonPopup.Open("POPUP_NEED_SKULLCOIN", null);
			root.commonPopup.onConfirm += ()=>{
				root.shopPanel.OpenByCategory( root.shopPanel.STR_HARD_CURRENCY_TYPE);
			};
		} else if ( pitem.payType == GameEnums.eSoftCurrency && Singleton<GameMgr>.Instance.sgMgr.softCurrency < pitem.price.GetValue()) {
			UIRootMain root = this.GetComponentInParent<UIRootMain>();
			root.commonPopup.Open("POPUP_NEED_BILL", null);
			root.commonPopup.onConfirm += ()=>{
				root.shopPanel.OpenByCategory( root.shopPanel.STR_SOFT_CURRENCY_TYPE);
			};
		} else {
			// Payment goes through Sub*Currency, and nothing else happens unless it reports
			// success.
			System.Action actionBuy = ()=>{
				// Pay the Price.
				bool isSucessPay = false;
				if (pitem.payType == GameEnums.eSoftCurrency) {
					if (Singleton<GameMgr>.Instance.sgMgr.SubSoftCurrency(pitem.price.GetValue())) {
						isSucessPay = true;
					}
				} else if (pitem.payType == GameEnums.eHardCurrency) {
					if (Singleton<GameMgr>.Instance.sgMgr.SubHardCurrency(pitem.price.GetValue())) {
						isSucessPay = true;
					}
				}
				
				if ( isSucessPay == true) {
					Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", pitem.payType == GameEnums.eHardCurrency ? "WeaponPurchaseHard" : "WeaponPurchaseSoft", pitem.itemID.ToString(), pitem.price.GetValue());
					// GA.
					InvItem invItem2 = Singleton<GameMgr>.Instance.sgMgr.AddItem( pitem.itemID, 1, 1, 0L);
					if ( invItem2 != null) {
						Singleton<GameMgr>.Instance.sgMgr.EquipToSlot( invItem2.sk);
					}
					OnClickEquip();

					Singleton<GameMgr>.Instance.achieveKeeper.BoughtWeapon( pitem.itemID);
				}
			};
			// Hard-currency purchases wait for the confirm popup, while soft-currency purchases
			// run at once.
			if ( pitem.payType == GameEnums.eHardCurrency) {
				UIRootMain root = this.GetComponentInParent<UIRootMain>();
				root.commonPopup.Open("POPUP_BUY_CONFIRM", null);
				root.commonPopup.onConfirm += actionBuy;
			} else {
				actionBuy();
			}
		}
	}

	/// <summary>
	/// Returns without action when the item is not owned, is already at max level, or has no level
	/// row. Otherwise the currency checks work as in OnClickBuy.
	/// </summary>
	public void OnClickUpgrade() {
		if (null == this._selectedItem)
			return;
		
		var weaponItem = this._selectedItem;
		var pitem = weaponItem.productItem;
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID( pitem.itemID);
		if ( invItem == null) {
			return;
		}
		
		// Check MaxLv.
		if ( invItem.lv >= Singleton<GameMgr>.Instance.dataMgr.GetWeaponMaxLv( invItem.id)) {
			return;
		}

		// WeaponLv Data.
		WeaponLv weaponLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv( invItem.id, invItem.lv);
		if ( weaponLv == null) {
			return;
		}
		if( weaponLv.paymentType == GameEnums.eHardCurrency && Singleton<GameMgr>.Instance.sgMgr.hardCurrency < weaponLv.upgradePrice.GetValue()) {
			UIRootMain root = this.GetComponentInParent<UIRootMain>();
			root.commonPopup.Open("POPUP_NEED_SKULLCOIN", null);
			root.commonPopup.onConfirm += ()=>{
				root.shopPanel.OpenByCategory( root.shopPanel.STR_HARD_CURRENCY_TYPE);
			};
		} else if( weaponLv.paymentType == GameEnums.eSoftCurrency && Singleton<GameMgr>.Instance.sgMgr.softCurrency < weaponLv.upgradePrice.GetValue()) {
			UIRootMain root = this.GetComponentInParent<UIRootMain>();
			root.commonPopup.Open("POPUP_NEED_BILL", null);
			root.commonPopup.onConfirm += ()=>{
				root.shopPanel.OpenByCategory( root.shopPanel.STR_SOFT_CURRENCY_TYPE);
			};
		} else {
			// weaponLv still holds the row fetched before the upgrade, while newWeaponLv is looked
			// up from invItem.lv afterward.
			if ( Singleton<GameMgr>.Instance.sgMgr.UpgradeWeapon( invItem.id) == true) {
				// Update *UIWeaponItem*'s Info.
				this._selectedItem.UpdateInfo();

				// Show Income.
				var itemRangeData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>( invItem.id);
				var newWeaponLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv( invItem.id, invItem.lv);

				// Shot damage is atk times hits per fire. With atk going from 10 to 12 at 3 per
				// fire, the label reads "+6".
				int oldAtk = weaponLv.atk * GHelper.CountATKPerFire(itemRangeData);
				int newAtk = newWeaponLv.atk * GHelper.CountATKPerFire(itemRangeData);

				this.weaponStatusForUI.labelDamageTween.text = GHelper.TryStringFormat("+{0}", Mathf.Abs( newAtk - oldAtk));
				this.weaponStatusForUI.labelDamageTween.gameObject.SetActive( true);
				GHelper.BeginUITweener( this.weaponStatusForUI.labelDamageTween.gameObject);

				OnSelectedWeaponItem( this._selectedItem, true);
				Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "WeaponUpgrade", invItem.id.ToString(), weaponLv.upgradePrice.GetValue());
				
				//미션 연동
				GameEnums tty = itemRangeData.GetPropertyByRange( GameEnums.eGunBegin, GameEnums.eGunEnd);
				if ( tty == GameEnums.eUnkown) {
					tty = itemRangeData.GetPropertyByRange( GameEnums.eMeleeBegin, GameEnums.eMeleeEnd);
				}
				if ( tty == GameEnums.eUnkown) {
					tty = itemRangeData.GetPropertyByRange( GameEnums.eThrowBegin, GameEnums.eThrowEnd);
				}
				Singleton<GameMgr>.Instance.missionMgr.WriteAboutUpgrade( tty);
			}
		}
	}

	/// <summary>
	/// The index follows the order of btnWeaponCate: 0 primary range, 1 secondary range, 2 melee, 3
	/// throw. Any other index falls back to primary range.
	/// </summary>
	public static GameEnums ConvertToSlot( int index) {
		GameEnums slotType = GameEnums.eSlotRangePrimary;
		switch (index) {
		case 0:
			slotType = GameEnums.eSlotRangePrimary;
			break;
		case 1:
			slotType = GameEnums.eSlotRangeSecondary;
			break;
		case 2:
			slotType = GameEnums.eSlotMeleePrimary;
			break;
		case 3:
			slotType = GameEnums.eSlotThrow;
			break;
		default:
			slotType = GameEnums.eSlotRangePrimary;
			break;
		}
		return slotType;
	}

	public void SelectWeaponCategory( UIButton thatBtn) {
		var selectedIndex = 0;
		// Finds the button's position in btnWeaponCate by comparing instance IDs.
		for (selectedIndex = 0; selectedIndex < btnWeaponCate.Length; ++selectedIndex) {
			if( btnWeaponCate[ selectedIndex].GetInstanceID() == thatBtn.GetInstanceID())
				break;
		}
		this.selectedWeaponCateIndex = selectedIndex;
	}

	public void SelectWeaponItemByID( int selectItemID) {
		this.selectedItemID = selectItemID;
	}

	public void OnClickWeaponCategory( UIButton thatBtn) {
		// Select Category.
		SelectWeaponCategory( thatBtn);

		var slotType = ConvertToSlot( this.selectedWeaponCateIndex);
		// The stored item ID is used once here and then cleared, so later category clicks fall
		// back to the default selection.
		this.weaponScrollView.ViewWeaponItems( slotType, this.selectedItemID);
		this.selectedItemID = -1;
	}

	public void SettingWeaponStatus() {
		var itemID = this._selectedItem.productItem.itemID;
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(itemID);
		
		// An unowned weapon shows its level-1 stats.
		int lv = 1;
		if (invItem != null) {
			lv = invItem.lv;
		}

		var heroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv( Singleton<GameMgr>.Instance.sgMgr.heroLv);
		var heroMaxLevel = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv( Singleton<GameMgr>.Instance.dataMgr.conf.heroMaxLevel);
		var itemRangeData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<WeaponRangeData>( itemID);
		WeaponLv weaponLv = Singleton<GameMgr>.Instance.dataMgr.GetWeaponLv( itemID, lv);

		// Damage.
		this.weaponStatusForUI.labelDamage.text = GHelper.TryStringFormat("{0}", weaponLv.atk * GHelper.CountATKPerFire(itemRangeData));
		
		// Rate Of Fire sec(연사속도)
		// Critical Rate %(치명타율)
		// Magazine Size bullets / each(탄창크기)
		// Penetration Rate(관통율)
		// KnockBack Distance 1.0m(넉백)
		// Range 2.0m(사거리)
		this.weaponStatusForUI.barROF.value = GHelper.GetMinMaxOfRangeWeapon<float>("repeat", false) / itemRangeData.repeat;
		// Critical combines weapon and hero values: (crtRate + current hero critical) over
		// (reference crtRate + max-level hero critical). For example, (10 + 5) / (20 + 10) = 0.5.
		this.weaponStatusForUI.barCTR.value = (float)(itemRangeData.crtRate + heroLv.critical) / (float)(GHelper.GetMinMaxOfRangeWeapon<int>("crtRate", true) + heroMaxLevel.critical);
		this.weaponStatusForUI.barMagazineSize.value = (float)itemRangeData.magAmmo / (float)GHelper.GetMinMaxOfRangeWeapon<int>("magAmmo", true);
		this.weaponStatusForUI.barPenetrationRate.value = (float)itemRangeData.penRate / (float)GHelper.GetMinMaxOfRangeWeapon<int>("penRate", true);
		this.weaponStatusForUI.barKnockBack.value = itemRangeData.knockBack / GHelper.GetMinMaxOfRangeWeapon<float>("knockBack", true);
		this.weaponStatusForUI.barRange.value = itemRangeData.range / GHelper.GetMinMaxOfRangeWeapon<float>("range", true);
	}

	/// <summary>
	/// With no primary weapon equipped, this still opens the primary category without preselecting
	/// an item. The secondary and throw shortcuts instead do nothing when their slot is empty.
	/// </summary>
	public void OnClickPrimaryWeapon() {
		var root = this.GetComponentInParent<UIRootMain>();
		
		var invSk = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot( GameEnums.eSlotRangePrimary);
		if ( string.IsNullOrEmpty( invSk) == true) {
			SelectWeaponCategory( this.btnWeaponCate[0]);
			root.goBtnWeapon.SendMessage("OnClick");
			return;
		}
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK( invSk);
		if ( invItem == null) {
			return;
		}
		
		// Select Category.
		SelectWeaponCategory( this.btnWeaponCate[0]);
		// Select Weapon Item.
		SelectWeaponItemByID( invItem.id);

		root.goBtnWeapon.SendMessage("OnClick");
	}
	
	public void OnClickSecondaryWeapon() {
		var invSk = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot( GameEnums.eSlotRangeSecondary);
		if ( string.IsNullOrEmpty( invSk) == true) {
			return;
		}
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK( invSk);
		if ( invItem == null) {
			return;
		}
		
		// Select Category.
		SelectWeaponCategory( this.btnWeaponCate[1]);
		// Select Weapon Item.
		SelectWeaponItemByID( invItem.id);

		UIRootMain root = this.GetComponentInParent<UIRootMain>();
		root.goBtnWeapon.SendMessage("OnClick");
	}
	
	public void OnClickThrowWeapon() {
		var invSk = Singleton<GameMgr>.Instance.sgMgr.GetEquipmentSlot( GameEnums.eSlotThrow);
		if ( string.IsNullOrEmpty( invSk) == true) {
			return;
		}
		var invItem = Singleton<GameMgr>.Instance.sgMgr.FindInvItemBySK( invSk);
		if ( invItem == null) {
			return;
		}
		
		// Select Category.
		SelectWeaponCategory( this.btnWeaponCate[3]);
		// Select Weapon Item.
		SelectWeaponItemByID( invItem.id);
		
		UIRootMain root = this.GetComponentInParent<UIRootMain>();
		root.goBtnWeapon.SendMessage("OnClick");
	}

	/// <summary>
	/// The recommended weapon's slot picks the category. A melee or any other slot returns without
	/// opening anything.
	/// </summary>
	public void OnClickRecommendWeapon() {
		var stageProperty = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID( Singleton<GameMgr>.Instance.sgMgr.currentStageID);
		if ( stageProperty == null) {
			return;
		}
		
		var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>( stageProperty.recommendWeaponID);
		if ( itemData == null) {
			return;
		}
		
		if( itemData.st == GameEnums.eSlotRangePrimary) {
			SelectWeaponCategory( this.btnWeaponCate[0]);
		} else if( itemData.st == GameEnums.eSlotRangeSecondary) {
			SelectWeaponCategory( this.btnWeaponCate[1]);
		} else if( itemData.st == GameEnums.eSlotThrow) {
			SelectWeaponCategory( this.btnWeaponCate[3]);
		} else {
			return;
		}
		SelectWeaponItemByID( stageProperty.recommendWeaponID);

		UIRootMain root = this.GetComponentInParent<UIRootMain>();
		root.goBtnWeapon.SendMessage("OnClick");
	}
}
