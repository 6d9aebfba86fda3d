/*
 * Runs the power-up screen. Enabling it clears the selected item and, a frame later, clicks the
 * remembered category button. A category click maps its index to a GameEnums range and has the
 * scroll view rebuild the items, whose clicks come back to OnClickPowerUpItem to fill the
 * description and price. OnClickUpgrade levels the selected item through the save manager and
 * refreshes it, and the category index survives between visits, which the GoToPowerUpWith methods
 * use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPowerUpPanel : MonoBehaviour
{
	public UIButton[] btnPowerUpCate;
	public UIPowerUpScrollView powerUpScrollView;
	public UILabel labelDescription;
	public UILabel labelPrice;
	public UISprite spriteHardCurrency;
	public UISprite spriteSoftCurrency;

	//------------------------------- MonoBehaviour Methods -------------------------------//
	private void OnEnable()
	{
		UIRootMain uiRootMain = GetComponentInParent<UIRootMain>();
		uiRootMain.uiBottomMenu.MenuDown();
		uiRootMain.navi.Push(gameObject.GetInstanceID(), null,	()=>
		{
			uiRootMain.goBtnPowerUp.SendMessage("OnClick");
		});

		selectedPowerUpItem		= null;
		spriteHardCurrency.enabled		= false;

		StartCoroutine(SelectCateCoroutine());
	}
	//------------------------------- MonoBehaviour Methods -------------------------------//

	public System.Collections.IEnumerator SelectCateCoroutine()
	{
		yield return null;

		// Skips the click when no category buttons are assigned.
		if(null != btnPowerUpCate && 0 < btnPowerUpCate.Length)
		{
			btnPowerUpCate[selectedPowerUpCateIndex].gameObject.SendMessage("OnClick");
		}
	}

	/// <summary>
	/// Index 0 gives the drop range, 1 the boost range; any other index falls back to the drop
	/// range.
	/// </summary>
	public static void ConvertToCate(int index, out GameEnums cateBegin, out GameEnums cateEnd)
	{
		cateBegin							= GameEnums.eDropBegin;
		cateEnd								= GameEnums.eDropEnd;

		switch(index)
		{
		case 0:
			cateBegin						= GameEnums.eDropBegin;
			cateEnd							= GameEnums.eDropEnd;
			break;
		case 1:
			cateBegin						= GameEnums.eBoostBegin;
			cateEnd							= GameEnums.eBoostEnd;
			break;
		}
	}

	/// <summary>
	/// Out-of-range indices are ignored, keeping the stored index valid for SelectCateCoroutine.
	/// </summary>
	public void SelectCateIndex(int index)
	{
		if(0 <= index && index < btnPowerUpCate.Length)
		{
		    selectedPowerUpCateIndex		= index;
		}
	}

	int selectedPowerUpCateIndex;					// == btnPowerUpCate 유닛 중 선택한 카테고리. OnClickPowerUpCate(), SelectCateIndex() 메서드에서 선정해 결과값 줌

	public void OnClickPowerUpCate(UIButton btn)
	{
		int index							= CateBtnToIndex(btn);
		GameEnums cateBegin, cateEnd;
		ConvertToCate(index, out cateBegin, out cateEnd);

		selectedPowerUpCateIndex			= index;
	    powerUpScrollView.ViewPowerUpItems(cateBegin, cateEnd);
	}

	/// <summary>
	/// Matches by instance ID; a button not in btnPowerUpCate yields 0.
	/// </summary>
	public int CateBtnToIndex(UIButton btn)
	{
		for(int i = 0; i < btnPowerUpCate.Length; ++i)
		{
			if(btnPowerUpCate[i].GetInstanceID() != btn.GetInstanceID())
			{
				continue;
			}

		    return i;
		}

		return 0;
	}

	/// <summary>
	/// Does nothing with no selection or at level 10. A successful level-up is logged, reported to
	/// the mission manager and redrawn with the icon tween. On failure only a soft-currency
	/// shortage gets a popup, whose confirm opens the shop's soft-currency tab.
	/// </summary>
	public void OnClickUpgrade()
	{
		if(null == selectedPowerUpItem)
		{
			return;
		}

		ItemData itemData			= selectedPowerUpItem.itemData;
		GameEnums ge				= itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		int nowLevel				= Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(ge);
		if(nowLevel >= 10)
		{
			return;
		}

		GameEnums notEnoughCurrency = GameEnums.eNone;

		if (Singleton<GameMgr>.Instance.sgMgr.LevelUpAtAbilUseItem(itemData.id, out notEnoughCurrency))
		{
			// Boost items log as BoostUpgrade with their boost kind; other items log as
			// ItemUpgrade with their drop kind.
			string eCategory		= "ItemUpgrade";
			GameEnums eActionID		= itemData.GetPropertyByRange(GameEnums.eDropBegin, GameEnums.eDropEnd);
			if(itemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
			{
				eCategory			= "BoostUpgrade";
				eActionID			= itemData.GetPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd);
			}
			Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", eCategory, itemData.id.ToString(), GHelper.GetLvUpPriceByAbilUseItem(itemData.id));

			Singleton<GameMgr>.Instance.missionMgr.WriteAboutUpgrade(eActionID);

			// UI Refresh.
			selectedPowerUpItem.Ready(itemData);
			OnClickPowerUpItem(selectedPowerUpItem, true);													// == bool isBeginTween;
		}
		else
		{
			if (notEnoughCurrency == GameEnums.eSoftCurrency)
			{
				UIRootMain uiRootMain = GetComponentInParent<UIRootMain>();
				uiRootMain.commonPopup.Open("POPUP_NEED_BILL");
				uiRootMain.commonPopup.onConfirm += () =>
				{
					uiRootMain.shopPanel.OpenByCategory(uiRootMain.shopPanel.STR_SOFT_CURRENCY_TYPE);
				};
			}
		}
	}

	private UIPowerUpItem selectedPowerUpItem;

	/// <summary>
	/// Each UIPowerUpItem click calls this with isBeginTween false; OnClickUpgrade passes true to
	/// play the icon tween.
	/// </summary>
	public void OnClickPowerUpItem(UIPowerUpItem powerUpItem, bool isBeginTween)
	{
		selectedPowerUpItem			= powerUpItem;

		labelDescription.text		= FormatPowerUpItemContent(powerUpItem.itemData);

		GameEnums ge				= powerUpItem.itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		int level					= Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(ge);
		// From level 10 on the price reads Max; below it, the current level's upgradePrice is
		// shown.
		if(level >= 10)
		{
			labelPrice.text				= "Max";
		}
		else
		{
			ItemLv lvStandard			= Singleton<GameMgr>.Instance.dataMgr.GetItemLvData<ItemLv>(ge, level);
			labelPrice.text				= GHelper.TryStringFormat("{0}", lvStandard.upgradePrice.GetValue());
		}

		if(isBeginTween)
		{
			GHelper.BeginUITweener(powerUpItem.spriteIcon.gameObject);
		}
	}

	/// <summary>
	/// Fills the localized template with current and next-level values, scaling rates by 100, so
	/// 0.25 shows as 25. Next level is curLv + 1 capped at 10: level 3 compares with 4, level 10
	/// with itself. Null data or an item whose ability kind is eUnkown gives an empty string, and a
	/// kind not listed below returns the template unfilled.
	/// </summary>
	public static string FormatPowerUpItemContent(ItemData itemData)
	{
		if(null == itemData)
		{
			return string.Empty;
		}
		string powerUpItemContent	= Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.dk);

		GameEnums ge				= itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		if(GameEnums.eUnkown == ge)
		{
			return string.Empty;
		}

		int curLv					= Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(ge);
		ItemLv lvStandard			= Singleton<GameMgr>.Instance.dataMgr.GetItemLvData<ItemLv>(ge, curLv);
		ItemLv lvMax				= Singleton<GameMgr>.Instance.dataMgr.GetItemLvData<ItemLv>(ge, (curLv + 1 > 10) ? curLv : (curLv + 1));
		switch(ge)
		{
		case GameEnums.eAbilUseItemHealth:
			ItemLvHealth nowData			= lvStandard as ItemLvHealth;
			ItemLvHealth maxData			= lvMax as ItemLvHealth;
			powerUpItemContent				= GHelper.TryStringFormat(powerUpItemContent,
					nowData.samll, maxData.samll,
				    nowData.largeRate * 100.0f, maxData.largeRate * 100.0f);
			break;
		case GameEnums.eAbilUseItemDamageUp:
			ItemLvDamageUp nowDuData		= lvStandard as ItemLvDamageUp;
			ItemLvDamageUp maxDuData		= lvMax as ItemLvDamageUp;
			powerUpItemContent				= GHelper.TryStringFormat(powerUpItemContent,
					nowDuData.atkRate * 100.0f, maxDuData.atkRate * 100.0f,
				    nowDuData.duration, maxDuData.duration);
			break;
		case GameEnums.eAbilUseItemMagazineRate:
			ItemLvMagazineRate nowMrData	= lvStandard as ItemLvMagazineRate;
			ItemLvMagazineRate maxMrData	= lvMax as ItemLvMagazineRate;
			powerUpItemContent				= GHelper.TryStringFormat(powerUpItemContent,
					nowMrData.magRate * 100.0f, maxMrData.magRate * 100.0f);
			break;
		case GameEnums.eAbilUseItemExHealth:
			ItemLvExHP nowEhData			= lvStandard as ItemLvExHP;
			ItemLvExHP maxEhData			= lvMax as ItemLvExHP;
			powerUpItemContent				= GHelper.TryStringFormat(powerUpItemContent,
					nowEhData.health, maxEhData.health);
			break;
		// Only the current value is passed for this kind.
		case GameEnums.eAbilUseItemExMagzine:
			ItemLvExMagazine nowEmData	= lvStandard as ItemLvExMagazine;
			powerUpItemContent				= GHelper.TryStringFormat(powerUpItemContent,
					nowEmData.rate * 100.0f);
			break;
		case GameEnums.eAbilUseItemExGrear:
			ItemLvGear nowGrData		= lvStandard as ItemLvGear;
			ItemLvGear maxGrData		= lvMax as ItemLvGear;
			powerUpItemContent				= GHelper.TryStringFormat(powerUpItemContent,
					nowGrData.rate * 100.0f, maxGrData.rate * 100.0f);
			break;
		}

		return powerUpItemContent;
	}

 	/// <summary>
 	/// Redraws the description for the selected item; with none selected nothing changes.
 	/// </summary>
 	private void OnChangedLang()
 	{
	    if(null != selectedPowerUpItem)
		{
			labelDescription.text	= FormatPowerUpItemContent(selectedPowerUpItem.itemData);
		}
	}

	/// <summary>
	/// Stores category 1, boost, before clicking the power-up button; SelectCateCoroutine clicks
	/// the stored category whenever OnEnable runs.
	/// </summary>
	public void GoToPowerUpWithBoost()
	{
		UIRootMain uiRootMain				= GetComponentInParent<UIRootMain>();
		SelectCateIndex(1);
		uiRootMain.goBtnPowerUp.SendMessage("OnClick");
	}

	/// <summary>
	/// Same, with category 0, drop items.
	/// </summary>
	public void GoToPowerUpWithDropItem()
	{
		UIRootMain uiRootMain				= GetComponentInParent<UIRootMain>();
		SelectCateIndex(0);
		uiRootMain.goBtnPowerUp.SendMessage("OnClick");
	}
}
