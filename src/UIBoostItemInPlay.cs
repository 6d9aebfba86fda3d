/*
 * Shows one in-play boost icon bound to a single Buff, and re-points itself when Ready is called
 * again with a new buff. Ready picks the sprite from the buff type and resizes it. It then swaps
 * its event handlers from the old buff to the new one. Change events drive the power-skull fill,
 * and a removal event asks the parent scroll view to drop this icon.
 */
using UnityEngine;

public class UIBoostItemInPlay : MonoBehaviour {

	public UISprite spriteIcon;
	
	public UIBoostScrollViewInPlay parentView {get; private set;}
	public Buff buff {get; private set;}
	
	/// <summary>
	/// A buff type outside the four cases leaves spriteName empty. UIBoostScrollViewInPlay only
	/// creates icons for these four types, and calls Ready again on an existing icon when a buff of
	/// the same type arrives.
	/// </summary>
	public void Ready(Buff thatBuff, UIBoostScrollViewInPlay thatParentView) {
		string spriteName = string.Empty;
		switch ( thatBuff.e) {
		case HeroBuffTypes.eExHP:
			spriteName = "NewUI_Play_IconBoosts_Health";
			break;
		case HeroBuffTypes.eGear:
			spriteName = "NewUI_Play_IconBoosts_Armor";
			break;
		case HeroBuffTypes.eExMagazine:
			spriteName = "NewUI_Play_IconBoosts_Ammo";
			break;
		case HeroBuffTypes.ePowerSkull:
			spriteName = "NewUI_Icon_Item_DamageAmp";
			break;
		}
		
		// These Are order is Importance!!
		// 자유로운 형식이 아니면 이쁘게 나누어지지가 않는다.
		this.spriteIcon.type = UIBasicSprite.Type.Simple;
		// Free aspect is set before MakePixelPerfect so the sprite takes its native size.
		// BasedOnHeight is set after it, so fixing the height at 68 rescales the width in
		// proportion.
		this.spriteIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		
		// 이미지를 세팅한다.
		this.spriteIcon.spriteName = spriteName;
		// 원본크기로 맞춰서 조정.
		this.spriteIcon.MakePixelPerfect();
		// 가로,세로 크키가 일정하게 되도록 세팅.
		this.spriteIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		this.spriteIcon.height = 68;
		
		// Detaching from the previous buff stops a replaced buff from still driving this icon or
		// removing it.
		if (this.buff != null) {
			this.buff.onChanged -= OnChangedBuff;
			this.buff.onReseted -= OnResetBuff;
			this.buff.onRemoved -= OnRemovedBuff;
		}
		
		this.buff = thatBuff;
		this.parentView = thatParentView;

		this.buff.onChanged += OnChangedBuff;
		this.buff.onReseted += OnResetBuff;
		this.buff.onRemoved += OnRemovedBuff;
		
		// The power-skull icon is a filled sprite that starts full. OnChangedBuff then shrinks it
		// to the buff's leftRate.
		if ( buff.e == HeroBuffTypes.ePowerSkull) {
			this.spriteIcon.type = UIBasicSprite.Type.Filled;
			this.spriteIcon.invert = true;
			this.spriteIcon.fillAmount = 1F;
		}
	}
	
	public void OnChangedBuff(Buff buff) {
		if ( buff.e == HeroBuffTypes.ePowerSkull) {
			var powerSkullBuff = buff as BuffPowerSkull;
			this.spriteIcon.fillAmount = powerSkullBuff.leftRate;
		}
	}
	
	public void OnResetBuff(Buff buff) {
		
	}
	
	/// <summary>
	/// The parent removes this icon from its lookup and destroys its GameObject.
	/// </summary>
	public void OnRemovedBuff(Buff buff) {
		parentView.RemoveBuff( this);
	}
}
