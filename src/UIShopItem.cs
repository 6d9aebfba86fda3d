/*
 * Shows one shop product in a grid cell. Ready binds the product, looks up its item data, shows at
 * most one icon frame, starts at most one per-second countdown coroutine (promotion expiry or free
 * stamina recharge), and sets the bonus and free banners. Ready, UpdateByBuyEvent and both
 * coroutines share the one coroutine handle: a new countdown stops the old one first, and the
 * coroutines clear the handle when they end. Clicks go to onClickShopItem subscribers. When a
 * promotion ends, the cell shrinks and hides, and if it was the shop panel's selected item, the
 * panel scrolls to a neighbouring cell.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UIShopItem : MonoBehaviour {
	/// <summary>
	/// Starts with an empty handler, so raising the event works even with no subscribers.
	/// </summary>
	public event System.Action<UIShopItem> onClickShopItem = delegate(UIShopItem shopItem) { };

	/// <summary>
	/// Frames are matched by GameObject name in GetShopIconFrame. Ready deactivates all of them
	/// before showing at most one.
	/// </summary>
	public GameObject[] arGoIcon;
	/// <summary>
	/// Holds the frame Ready activated, or null when no frame name matched.
	/// </summary>
	public GameObject goIcon { get; private set; }

	public GameObject goTweenTarget;
	
	public UILabel labelName;
	
	public UILabel labelRemainingTime;
	
	public UILabel labelRemainingQty;
	
	public GameObject goBonusRate;
	public UILabel labelBonusRate;

	public GameObject goFreeBanner;
	public UILabel labelFree;
	
		//-------------------------
		private ItemData itemData;
		public ProductItem pitem { get; private set; }
		//-------------------------
		private int gridIndex;

		//----------------------------------------
		private Coroutine remainerTimeUpdateCoroutine;
		//----------------------------------------

	//---
	public void Ready(ProductItem thatPitem , int thatGridIndex) {
		// Kept for HidePromotionPackage, which picks a neighbouring grid index from it.
		this.gridIndex = thatGridIndex;

		pitem = thatPitem;
		
		// Item data must be set before OnChangedLang, which skips labels while itemData is null.
		itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(pitem.itemID);
		this.OnChangedLang();

		this.labelRemainingTime.gameObject.SetActive(false);
		this.labelRemainingQty.gameObject.SetActive(false);
		
		// Reset so a reused cell keeps nothing from its previous product.
		goIcon = null;
		for(int i = 0; i < this.arGoIcon.Length; ++i) {
			this.arGoIcon[i].SetActive(false);
		}
		
		// Promotion packs use a prebuilt frame named after the item image. Other items draw the
		// image into the generic sprite frame.
		if(this.itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin , GameEnums.ePromotionPackEnd)) {
			goIcon = this.GetShopIconFrame(this.itemData.img);
			if(null != goIcon) {
				goIcon.SetActive(true);
			}
		} else {
			goIcon = this.GetShopIconFrame("SpriteIcon");
			if(null != goIcon) {
				goIcon.SetActive(true);
				UISprite thatSprite = goIcon.GetComponent<UISprite>();
				
				// The sprite is sized to its native pixels with a free aspect, then locked to its
				// height-based aspect at height 300. For example, a 150x100 sprite ends at
				// 450x300.
				thatSprite.type = UIBasicSprite.Type.Simple;
				thatSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				
				thatSprite.spriteName = this.itemData.img;		thatSprite.MakePixelPerfect();
				
				thatSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
				thatSprite.height = 300;
			}
		}
		
		// 프로모션 아이템인가?
		if(this.itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin , GameEnums.ePromotionPackEnd)) {
			// Hidden-shop promotions get no countdown.
			if(this.pitem.placeType != GameEnums.eShopHidden) {
				// Stops any earlier countdown first, so only one runs per cell.
				this.StopRemainerTimeUpdateCoroutine();
				remainerTimeUpdateCoroutine = this.StartCoroutine(this.UpdatePackageLeftTime());
			}
		} else if(this.itemData.HasProperty(GameEnums.eStaminaRF) && GameEnums.eChargingTimeCurrency == this.pitem.payType) {
			// 튜토리얼 쉬움 핵심에너지 생성기 이용.
			this.StopRemainerTimeUpdateCoroutine();
			remainerTimeUpdateCoroutine = this.StartCoroutine(this.UpdateFreeChargingStaminaTime());
		}

		//-- 보너스율 표시. 
		this.goBonusRate.SetActive(false);
		// Sale is shown as a bonus percent, so 20 reads "+20%".
		if(0 < this.pitem.sale) {
			this.goBonusRate.SetActive(true);
			this.labelBonusRate.text = GHelper.TryStringFormat("+{0}%", this.pitem.sale);
		}

		//-- Free 배너 표시. 
		this.goFreeBanner.SetActive(false);
		// Ad-reward and time-charged products both count as free.
		if(this.pitem.payType == GameEnums.eRewardADCurrency || this.pitem.payType == GameEnums.eChargingTimeCurrency) {
			this.goFreeBanner.SetActive(true); this.labelFree.text = Singleton<GameMgr>.Instance.dataMgr.GetLang("LABEL_STAMINA_PROMOTION");
		}
	}

	//-- 자신의 갱신 루틴을 제거 시키기 위해 외부에서 호출 해야 한다.
	public void StopRemainerTimeUpdateCoroutine() {
		// The handle is nulled, so calling this again does nothing.
		if(null != this.remainerTimeUpdateCoroutine) {
			this.StopCoroutine(this.remainerTimeUpdateCoroutine);
			this.remainerTimeUpdateCoroutine = null;
		}
	}
	
	public void OnClick() {
		if(null != this.onClickShopItem) {this.onClickShopItem(this);}
	}
	
	public void UpdateByBuyEvent() {
		// Only time-charged stamina items restart their countdown, so the labels follow the
		// current recharge state.
		if(this.itemData.HasProperty(GameEnums.eStaminaRF) && GameEnums.eChargingTimeCurrency == this.pitem.payType) {
			this.StopRemainerTimeUpdateCoroutine();
			remainerTimeUpdateCoroutine = StartCoroutine(this.UpdateFreeChargingStaminaTime());
		}
	}

	public void OnChangedLang() {
		// Skips updates if called before Ready has bound a product.
		if(null != this.pitem && null != this.itemData) {
			this.labelName.text = GHelper.TryStringFormat("{0}" , Singleton<GameMgr>.Instance.dataMgr.GetLang(this.itemData.nk));
			this.labelFree.text = Singleton<GameMgr>.Instance.dataMgr.GetLang("LABEL_STAMINA_PROMOTION");
		}
	}

	//---
	public GameObject GetShopIconFrame(string strIconFrameName) {
		// Returns the first frame whose name matches exactly, or null when none does.
		for(int i = 0; i < this.arGoIcon.Length; ++i) {
			if(this.arGoIcon[i].name == strIconFrameName) {
				return this.arGoIcon[i];
			}
		}
		
		return null;
	}
	
	//---
	IEnumerator UpdatePackageLeftTime() {
		this.labelRemainingTime.gameObject.SetActive(true);
		
		// Ends when promotion data is missing, it has no exposure item, or the remaining-time text
		// is empty.
		while(true) {
			if(null == Singleton<GameMgr>.Instance.promotionMgr) {break;}
			if(null == Singleton<GameMgr>.Instance.promotionMgr.cachedSpd) {break;}
			if(0 >= Singleton<GameMgr>.Instance.promotionMgr.cachedSpd.exposureItemID) {break;}
			
			// Seconds left is the exposure end minus the current UTC Unix time.
			long leftExposureTime = Singleton<GameMgr>.Instance.promotionMgr.cachedSpd.exposureTime - GHelper.GetUnixTimestampWithUtc();
			string leftTimeString = GHelper.LeftTimeString(leftExposureTime);
			if(string.IsNullOrEmpty(leftTimeString)) {break;}
			
			labelRemainingTime.text = leftTimeString;
			
			yield return new WaitForSeconds(1.0f);
		}
		
		// Any exit hides the card and clears the handle, so a later stop does nothing.
		this.HidePromotionPackage();
		remainerTimeUpdateCoroutine = null;
	}
	
	//---
	public void HidePromotionPackage() {
		// Hidden-shop items are never animated away.
		if(this.pitem.placeType == GameEnums.eShopHidden) return;

		// Shrinks to 0.1 scale over 0.3 seconds, then deactivates.
		transform.DOScale(0.1f, 0.3f).OnComplete(() => {
			// Looked up while still active: an inactive object finds no parent component.
			UIShopPanel uiShopPanel = this.GetComponentInParent<UIShopPanel>();
			this.gameObject.SetActive(false);
			if(null == uiShopPanel.selectedShopItem) {return;}
			if(this.gameObject.GetInstanceID() != uiShopPanel.selectedShopItem.gameObject.GetInstanceID()) {return;}
			
			//-- 선택된 신상품 아이템이라면 뒷 아이템을 대신에 보여줘라.
			int nextGridIndex = (0 == gridIndex)? gridIndex + 1 : gridIndex - 1;
			uiShopPanel.StartCoroutine(uiShopPanel.shopScrollView.SelectScrollViewItem(nextGridIndex));
		});
	}

	//-- 핵심에너지 생성기 남은 시간 업데이트.
	private IEnumerator UpdateFreeChargingStaminaTime() {
		while(true) {
			// Any reset slMgr applies for a new time section happens before the checks below.
			Singleton<GameMgr>.Instance.slMgr.TryResetByCommonLocalTimeSection();

			// The loop exits when a charge is ready (amount and time both available) or no amount
			// remains. Otherwise it counts down to the next charge.
			if(Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaRemainAmt()
			   && Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaTime()
			  ) {
				break;
			}

			if(!Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaRemainAmt()) {
				break;
			}

			if(!this.labelRemainingTime.gameObject.activeSelf) {
				this.labelRemainingTime.gameObject.SetActive(true);
			}

			if(this.labelRemainingQty.gameObject.activeSelf) {
				this.labelRemainingQty.gameObject.SetActive(false);
			}


			// The next charge unlocks at the last update plus the period. For example, updated at
			// 1000 with period 600 unlocks at 1600, so at 1300 the label shows 300 seconds left.
			long enableUpdateTime = Singleton<GameMgr>.Instance.slMgr.staminaFreeChargingUpdatedTime + Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimePeriod;
			long leftTime = enableUpdateTime - GHelper.GetUnixTimestampWithUtc();
			string leftTimeString = GHelper.LeftTimeString(leftTime);
			if(string.IsNullOrEmpty(leftTimeString)) {break;}
			labelRemainingTime.text = leftTimeString;
			
			yield return new WaitForSeconds(1.0f);
		}

		// The count label is hidden, then shown again below if needed.
		this.labelRemainingQty.gameObject.SetActive(false);

		// True when no charge remains or a charge is ready. An exit caused by empty time text
		// while still waiting shows no count.
		if(!Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaRemainAmt()
			||(Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaRemainAmt() && Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaTime())
			) {
			// 남은 고집 쿠폰 수 표시.
			this.labelRemainingQty.gameObject.SetActive(true);
			// Shows remaining over max, such as "2/3".
			this.labelRemainingQty.text = GHelper.TryStringFormat("{0}/{1}" , 
			                                                      Singleton<GameMgr>.Instance.slMgr.staminaFreeChargingRemainAmt , 
			                                                      Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimeMax);
		}

		this.labelRemainingTime.gameObject.SetActive(false);

		// Clears the handle so StopRemainerTimeUpdateCoroutine has nothing left to stop.
		remainerTimeUpdateCoroutine = null;
	}
}
