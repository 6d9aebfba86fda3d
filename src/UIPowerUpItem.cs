/*
 * One row of the power-up list. Ready stores the item data and fills in the icon, the localized
 * name, and the current and max ability level; for boost items only, it also shows the owned
 * quantity. A click raises onClickPowerUpItem with isBeginTween false, which UIPowerUpScrollView
 * wires to UIPowerUpPanel.OnClickPowerUpItem.
 */
using UnityEngine;

public class UIPowerUpItem : MonoBehaviour
{
	public GameObject			goItemQtyFrame;
	public UILabel				labelItemQty;
	public UISprite				spriteIcon;
	public UILabel				labelName;
	public UILabel				labelCurLevel;
	public UILabel				labelMaxLevel;

	/// <summary>
	/// UIPowerUpItem sender, bool isBeginTween;
	/// </summary>
	public event System.Action<UIPowerUpItem, bool> onClickPowerUpItem = (UIPowerUpItem a, bool b) =>
	{
		// Do nothing.
	};

	//------------------- Assigned by Ready Method. -------------------//
	public ItemData itemData
	{
		get;
		private set;
	}
	//-----------------------------------------------------------------//

	public void Ready(ItemData thatItemData)
	{
		itemData				= thatItemData;

		// Sizing the sprite pixel-perfect with a free aspect, then locking the aspect to height
		// and setting height 260, keeps its native proportions: a 130x200 sprite ends as 169x260.
		spriteIcon.type																= UIBasicSprite.Type.Simple;
		spriteIcon.keepAspectRatio													= UIWidget.AspectRatioSource.Free;
		spriteIcon.spriteName														= itemData.img;
		spriteIcon.MakePixelPerfect();
		spriteIcon.keepAspectRatio													= UIWidget.AspectRatioSource.BasedOnHeight;
		spriteIcon.height															= 260;

		GameEnums ge				= itemData.GetPropertyByRange(GameEnums.eAbilUseItemBegin, GameEnums.eAbilUseItemEnd);
		int powerLv					= Singleton<GameMgr>.Instance.sgMgr.GetLvAtAbilUseItem(ge);
		OnChangedLang();
		labelCurLevel.text			= GHelper.TryStringFormat("{0}", powerLv);
		// 10 is the max level, the same cap used in UIPowerUpPanel.
		labelMaxLevel.text			= GHelper.TryStringFormat("{0}", 10);

		if(itemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
		{
			goItemQtyFrame.SetActive(true);
			InvItem invItem			= Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(itemData.id);
			// A boost the player owns none of shows 0.
			labelItemQty.text		= GHelper.TryStringFormat("{0}", null != invItem ? invItem.num : 0);
		}
		else
		{
			goItemQtyFrame.SetActive(false);
		}
	}

	public void OnChangedLang()
	{
		// Needs Ready to have run first, since itemData is null before it.
		labelName.text					= Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.nk);
	}

	public void OnClick()
	{
		if(null != onClickPowerUpItem)
		{
			onClickPowerUpItem(this, false);
		}
	}
}
