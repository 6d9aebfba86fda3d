/*
 * Runs the shop screen. It picks a category, lets the player select a product, shows that
 * product's description and price, and carries out the purchase. On enable it registers a back
 * action and the billing purchase callback, and a frame later it clicks the category held in
 * openedShopType. OnClickShop then rebuilds the scroll view, which subscribes OnClickShopItem to
 * every new tile. selectedShopItem, isSyncGooglePrice and coroutineGooglePrice are shared between
 * selecting, loading the price and buying. OnClickBuy sends each purchase to one Buy method chosen
 * by the item's properties, and store purchases are finished later in OnPurchaseResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class UIShopPanel : MonoBehaviour
{
    /// <summary>
    /// The item whose details and price are shown and which OnClickBuy acts on. Only
    /// OnClickShopItem sets it, and it is reset to null on enable and on every category change.
    /// </summary>
    public UIShopItem selectedShopItem
    {
        get;
        private set;
    }


    public UIShopScrollView shopScrollView;
    public UIShopCategory[] arShopCategory;
    public UILabel labelDescription;

    public UISprite spriteHardCurrency;
    public UISprite spriteSoftCurrency;
    public UILabel labelPrice;
    public GameObject goHiddenShopBtn;
    public GameObject goBuyBtn;

    /// <summary>
    /// Category clicked by SelectCateCoroutine when the panel is enabled. It starts as the
    /// recommend category and is changed by OpenByCategory and OnClickShop.
    /// </summary>
    private GameEnums openedShopType = GameEnums.eShopRecommend;

    /// <summary>
    /// These properties return enum member names, so callers can pass them to OnClickShop, which
    /// turns them back into values with GameEnumUtil.StringToEnum.
    /// </summary>
    public string STR_SOFT_CURRENCY_TYPE
    {
        get
        {
            return GameEnums.eShopSoftCurrency.ToString();
        }
    }


    public string STR_HARD_CURRENCY_TYPE
    {
        get
        {
            return GameEnums.eShopHardCurrency.ToString();
        }
    }


    public string STR_STAMINA_TYPE
    {
        get
        {
            return GameEnums.eShopStamina.ToString();
        }
    }


    public string STR_BUFF_TYPE
    {
        get
        {
            return GameEnums.eShopBuff.ToString();
        }
    }

     public string STR_RECOMMEND_TYPE
    {
        get
        {
            return GameEnums.eShopRecommend.ToString();
        }
    }

    public string STR_HIDDEN_TYPE
    {
        get
        {
            return GameEnums.eShopHidden.ToString();
        }
    }

    /// <summary>
    /// Becomes true only after SyncProductByStore has shown the store price of the selected item.
    /// OnClickBuy and every real-currency Buy method refuse to start a purchase while it is false.
    /// </summary>
    private bool isSyncGooglePrice;

    public GameObject goRecommendAlarm;
    private void OnEnable()
    {
        // Reset so that pressing buy before any tile is selected returns early in OnClickBuy.
        selectedShopItem = null;
        var root = GetComponentInParent<UIRootMain>();
        root.uiBottomMenu.MenuDown();
        // The back action pushed here clicks the root shop button, so leaving through navigation
        // goes through that button's own handler.
        root.navi.Push(gameObject.GetInstanceID(), null, () =>
        {
            root.goBtnShop.SendMessage("OnClick");
        }
        );
        // Paired with the removal in OnDisable; without that removal each enable would add another
        // handler and a result would be handled several times.
        Singleton<GameMgr>.Instance.biller.onPurchaseResult += OnPurchaseResult;
        if (null != goRecommendAlarm)
        {
            goRecommendAlarm.SetActive(Singleton<GameMgr>.Instance.slMgr.HasTempStatus(TempStatus.eTempHasAlarmPromotionPack));
        }
        StartCoroutine(SelectCateCoroutine());
        Singleton<GameMgr>.Instance.biller.ReSyncQuery();
        // HasHiddenShop returns false, so the hidden-shop button is switched off every time the
        // panel opens.
        goHiddenShopBtn.SetActive(HasHiddenShop());
    }


    private bool HasHiddenShop()
    {
        return false;
    }


    public void OnDisable()
    {
        // The handler is not removed while Singleton<GameMgr>.isQuitting is set, so GameMgr is not
        // touched during shutdown.
        if (!Singleton<GameMgr>.isQuitting)
        {
            Singleton<GameMgr>.Instance.biller.onPurchaseResult -= OnPurchaseResult;
        }
    }


    /// <summary>
    /// Biller callback for purchases started by the real-currency Buy methods. It first releases
    /// the wall and hardware-key locks those methods set, so the UI is usable again on both success
    /// and failure.
    /// </summary>
    public void OnPurchaseResult(bool success, OnePF.Purchase purchase)
    {
        var root = GetComponentInParent<UIRootMain>();
        root.navi.UnlockHWKey();
        root.wallPanel.UnlockWithAnim();
        if (!success)
        {
            root.commonPopup.Open("POPUP_SHOP_SYNC");
            return;
        }


        // The key is locked again while the completion popup is open and is released by the
        // popup's onFinish handler.
        root.navi.LockHWKey();
        root.commonPopup.Open("POPUP_BUY_COMPLETE");
        root.commonPopup.onFinish += () =>
        {
            root.navi.UnlockHWKey();
        };
        Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(root.WhenCloudSyncConflict);
        if (null != purchase)
        {
            if (!string.IsNullOrEmpty(purchase.Sku))
            {
                var pitem = Singleton<GameMgr>.Instance.dataMgr.FindProductItemByOnePFSKU(purchase.Sku);
                var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(pitem.itemID);
                // After a purchase, an unlimited-stamina item only signals a stamina change, and a
                // promotion pack hides its own tile in the list that is currently shown.
                if (itemData.HasProperty(GameEnums.eStaminaUL))
                {
                    Singleton<GameMgr>.Instance.sgMgr.OnChangedStamina();
                }
                else if (itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin,
                        GameEnums.ePromotionPackEnd))
                {
                    // Scans the grid children for the bought item's tile. Children without
                    // UIShopItem are skipped, and the loop stops at the first tile with a matching
                    // item ID whether that tile is active or not.
                    foreach (Transform trChild in shopScrollView.grid.transform)
                    {
                        var shopItem = trChild.GetComponent<UIShopItem>();
                        if (null == shopItem)
                        {
                            continue;
                        }
                        if (shopItem.pitem.itemID != itemData.id)
                        {
                            continue;
                        }
                        if (shopItem.gameObject.activeSelf)
                        {
                            shopItem.HidePromotionPackage();
                        }
                        break;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Waits one frame, then clicks the button of the openedShopType category. Nothing happens if
    /// no arShopCategory entry matches.
    /// </summary>
    public IEnumerator SelectCateCoroutine()
    {
        yield return null;
        var uiShopCategory = GetUIShopCategory(openedShopType);
        if (uiShopCategory == null)
        {
            yield break;
        }
        var goCategoryBtn = uiShopCategory.btn.gameObject;
        goCategoryBtn.SendMessage("OnClick");
    }


    /// <summary>
    /// Stores the category and then clicks the root shop button. SelectCateCoroutine reads the
    /// stored type when OnEnable runs.
    /// </summary>
    public void OpenByCategory(string strShopType)
    {
        openedShopType = GameEnumUtil.StringToEnum(strShopType);
        var uiRootMain = GetComponentInParent<UIRootMain>();
        uiRootMain.goBtnShop.SendMessage("OnClick");
    }


    /// <summary>
    /// Linear search that parses every shopTypeName on each call and returns the first entry that
    /// matches thatShopType, or null.
    /// </summary>
    public UIShopCategory GetUIShopCategory(GameEnums thatShopType)
    {
        for (int i = 0; i < arShopCategory.Length; ++i)
        {
            var eShopType = GameEnumUtil.StringToEnum(arShopCategory[i].shopTypeName);
            if (eShopType != thatShopType)
            {
                continue;
            }
            return arShopCategory[i];
        }
        return null;
    }


    /// <summary>
    /// Expects an enum name such as STR_HARD_CURRENCY_TYPE. A name with no matching category
    /// returns before any state changes.
    /// </summary>
    public void OnClickShop(string strShopType)
    {
        var eShopType = GameEnumUtil.StringToEnum(strShopType);
        var uiShopCategory = GetUIShopCategory(eShopType);
        if (uiShopCategory == null)
        {
            return;
        }
        openedShopType = eShopType;
        var goCategoryBtn = uiShopCategory.btn.gameObject;
        goCategoryBtn.SendMessage("OnClick");
        // Promotion packs are updated before ViewShopScrollView at the end of this method, because
        // IsViewProductItem asks promotionMgr which packs to list. The alarm status is removed
        // only when the alarm object exists.
        if (openedShopType == GameEnums.eShopRecommend)
        {
            Singleton<GameMgr>.Instance.promotionMgr.UpdatePromotionPack(Singleton<GameMgr>.Instance.sgMgr.cachedHighStageID);
            if (null != goRecommendAlarm)
            {
                Singleton<GameMgr>.Instance.slMgr.RemTempStatus(TempStatus.eTempHasAlarmPromotionPack);
                goRecommendAlarm.SetActive(false);
            }
        }
        // Cleared before the rebuild; the new list clicks its first tile a frame later.
        selectedShopItem = null;
        shopScrollView.ViewShopScrollView(openedShopType);
    }


    public void OnClickShopItem(UIShopItem shopItem)
    {
        // The description is rewritten through OnChangedLang before the price area is filled.
        selectedShopItem = shopItem;
        var pitem = selectedShopItem.pitem;
        OnChangedLang();
        // The flag is reset and any earlier price coroutine is stopped, so a store lookup started
        // for a previous item cannot write its price into labelPrice or mark this item as synced.
        isSyncGooglePrice = false;
        if (coroutineGooglePrice != null)
        {
            StopCoroutine(coroutineGooglePrice);
            coroutineGooglePrice = null;
        }
        // Ad-paid and charging-time items show a localized text in place of a price, with both
        // currency icons hidden.
        if (selectedShopItem.pitem.payType == GameEnums.eRewardADCurrency
            || selectedShopItem.pitem.payType == GameEnums.eChargingTimeCurrency)
        {
            spriteHardCurrency.enabled = false;
            spriteSoftCurrency.enabled = false;
            labelPrice.text = Singleton<GameMgr>.Instance.dataMgr.GetLangWithOutLog("LABEL_STAMINA_PROMOTION");
        }
        else if (selectedShopItem.pitem.payType == GameEnums.eSoftCurrency)
        {
            spriteHardCurrency.enabled = false;
            spriteSoftCurrency.enabled = true;
            labelPrice.text = GHelper.TryStringFormat("{0}", pitem.price.GetValue());
        }
        else if (pitem.payType == GameEnums.eHardCurrency)
        {
            spriteHardCurrency.enabled = true;
            spriteSoftCurrency.enabled = false;
            labelPrice.text = GHelper.TryStringFormat("{0}", pitem.price.GetValue());
        }
        else if (pitem.payType == GameEnums.eRealCurrency)
        {
            spriteHardCurrency.enabled = false;
            spriteSoftCurrency.enabled = false;

            // The real-currency price is filled in by the coroutine. Pay types that match no
            // branch leave the label and icons as they were.
            coroutineGooglePrice = StartCoroutine(SyncProductByStore());
        }
        UpdateBuyBtnState();
    }

    /// <summary>
    /// Handle of the running SyncProductByStore, kept so that a new selection can stop it.
    /// </summary>
    private Coroutine coroutineGooglePrice;
    /// <summary>
    /// Polls the biller for the store details of the selected item's SKU. It returns at once,
    /// leaving isSyncGooglePrice false, if nothing is selected, the item is not paid in real
    /// currency, or it has no skuData.
    /// </summary>
    public IEnumerator SyncProductByStore()
    {
        if (null == selectedShopItem)
        {
            yield break;
        }
        var pitem = selectedShopItem.pitem;
        if (pitem.payType != GameEnums.eRealCurrency)
        {
            yield break;
        }
        if (pitem.skuData == null)
        {
            yield break;
        }
        var continueCode = new string[] { ".", "..", "...", "....", ".....", "......" };
        long i = 0;
        while (null == Singleton<GameMgr>.Instance.biller)
        {
            yield return null;
        }
        var price = string.Empty;
        // There is no timeout. The loop ends only when details arrive, when OnClickShopItem stops
        // it, or when the object is disabled.
        while (true)
        {
            var skuDetails = Singleton<GameMgr>.Instance.biller.GetSKUDetails(pitem.skuData.sku);
            if (null != skuDetails)
            {
                price = skuDetails.Price;
                break;
            }
            // i is raised before use, so the first label is ".." (index 1) and i = 6 shows "."
            // (index 0).
            ++i;
            labelPrice.text = continueCode[i % continueCode.Length];
            // Each retry waits 0.2 s plus a random extra from MT19937.Range(0.125f, 0.33f).
            yield return new WaitForSeconds(0.2f + MT19937.Range(0.125f, 0.33f));
        }
        labelPrice.text = price;
        isSyncGooglePrice = true;
    }

    /// <summary>
    /// Trades hard currency for soft currency. It acts only for hard-currency pay items and only if
    /// SubHardCurrency succeeds. The analytics event records the soft balance from before
    /// AddSoftCurrency.
    /// </summary>
    public void BuySoftCurrency(ProductItem pitem, ItemData itemData)
    {
        if (pitem.payType == GameEnums.eHardCurrency)
        {
            if (Singleton<GameMgr>.Instance.sgMgr.SubHardCurrency(pitem.price.GetValue()))
            {
                var goldVal = Singleton<GameMgr>.Instance.sgMgr.softCurrency;
                Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "SoftCurrencyPurchase", pitem.qty.GetValue().ToString(), goldVal);
                Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(pitem.qty.GetValue());
                var root = GetComponentInParent<UIRootMain>();
                Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(pitem.itemID, pitem.qty.GetValue());
                Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(root.WhenCloudSyncConflict);
            }
        }
    }


    /// <summary>
    /// This method, BuyStaminaUL, BuyRewardBuff and BuyPromotionPackage work the same way. Each
    /// needs a non-empty sku and a synced price, locks the wall and the hardware keys, and starts
    /// the store purchase. Nothing is granted here; the result comes back through OnPurchaseResult.
    /// </summary>
    public void BuyHardCurrency(ProductItem pitem, ItemData itemData)
    {
        if (pitem.payType == GameEnums.eRealCurrency)
        {
            if (pitem.skuData != null)
            {
                if (!string.IsNullOrEmpty(pitem.skuData.sku))
                {
                    if (isSyncGooglePrice)
                    {
                        var root = GetComponentInParent<UIRootMain>();
                        root.wallPanel.LockWithAnim();
                        root.navi.LockHWKey();
                        Singleton<GameMgr>.Instance.biller.PurchaseProduct(pitem.skuData.sku);
                    }
                }
            }
        }
    }


    /// <summary>
    /// staminaVal is the full capacity. For example, hero-level stamina 30 plus staminaEx 10 gives
    /// 40, and a current stamina of 40 or more shows POPUP_FOOD_FULL and charges nothing.
    /// </summary>
    public void BuyStaminaRF(ProductItem pitem, ItemData itemData)
    {
        var heroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(Singleton<GameMgr>.Instance.sgMgr.heroLv);
        var staminaVal = heroLv.stamina + Singleton<GameMgr>.Instance.sgMgr.staminaEx;
        if (staminaVal <= Singleton<GameMgr>.Instance.sgMgr.stamina)
        {
            var root = GetComponentInParent<UIRootMain>();
            root.commonPopup.Open("POPUP_FOOD_FULL");
            return;
        }
        if (pitem.payType == GameEnums.eHardCurrency)
        {
            if (Singleton<GameMgr>.Instance.sgMgr.SubHardCurrency(pitem.price.GetValue()))
            {
                var prevStaminaValue = Singleton<GameMgr>.Instance.sgMgr.stamina;
                // The analytics event records stamina from before ChargeStamina.
                Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "FoodPurchase", pitem.itemID.ToString(), prevStaminaValue);
                Singleton<GameMgr>.Instance.sgMgr.ChargeStamina(staminaVal, -1);
                Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(pitem.itemID, staminaVal);
                var root = GetComponentInParent<UIRootMain>();
                Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(root.WhenCloudSyncConflict);
            }
        }
        else if (pitem.payType == GameEnums.eRewardADCurrency)
        {
        }
        else if (pitem.payType == GameEnums.eChargingTimeCurrency)
        {
            // Charging-time refills cost no currency. TryConsumeFreeChargingStamina has to
            // succeed, and an interstitial ad is offered afterwards.
            if (Singleton<GameMgr>.Instance.slMgr.TryConsumeFreeChargingStamina())
            {
                var prevStaminaValue = Singleton<GameMgr>.Instance.sgMgr.stamina;
                Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "FoodFreeCharging", pitem.itemID.ToString(), prevStaminaValue);
                Singleton<GameMgr>.Instance.sgMgr.ChargeStamina(staminaVal, -1);
                Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(pitem.itemID, staminaVal);
                var root = GetComponentInParent<UIRootMain>();
                root.TryShowInterstitialAd();
            }
        }
    }


    public void BuyStaminaEx(ProductItem pitem, ItemData itemData)
    {
        var root = GetComponentInParent<UIRootMain>();
        // Refuses when the cap is already reached, for example staminaExpandMax 50 and staminaEx
        // 50.
        if (Singleton<GameMgr>.Instance.dataMgr.conf.staminaExpandMax <= Singleton<GameMgr>.Instance.sgMgr.staminaEx)
        {
            root.commonPopup.Open("POPUP_FOOD_FULL");
            return;
        }
        if (pitem.payType == GameEnums.eHardCurrency)
        {
            // Price and quantity are read once and captured, so an action deferred behind the
            // popup uses the values from the moment of the press.
            var productItemPrice = pitem.price.GetValue();
            var productItemQty = pitem.qty.GetValue();
            var subActions = new System.Action(
                () =>
                {
                    // The currency is taken inside the action, so a deferred purchase costs
                    // nothing unless the popup is confirmed.
                    if (Singleton<GameMgr>.Instance.sgMgr.SubHardCurrency(productItemPrice))
                    {
                        Singleton<GameMgr>.Instance.sgMgr.ExpandStamina(productItemQty);
                        Singleton<GameMgr>.Instance.sgMgr.ChargeStamina(productItemQty, -1);
                        Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "FoodBagPurchase", pitem.itemID.ToString(), Singleton<GameMgr>.Instance.sgMgr.staminaEx);
                        Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(pitem.itemID, productItemQty);
                        Singleton<GameMgr>.Instance.gameSigner.TrySynchronizeWithCloud(root.WhenCloudSyncConflict);
                    }
                }
            );
            // With max 50, staminaEx 40 and qty 20, 60 > 50, so POPUP_MAXFOOD_FULL asks first and
            // the purchase runs only on confirm. With qty 10 the total is exactly 50 and the
            // purchase runs at once.
            if (Singleton<GameMgr>.Instance.dataMgr.conf.staminaExpandMax < (Singleton<GameMgr>.Instance.sgMgr.staminaEx + pitem.qty.GetValue()))
            {
                root.commonPopup.Open("POPUP_MAXFOOD_FULL");
                root.commonPopup.onConfirm += subActions;
            }
            else
            {
                subActions();
            }
        }
    }


    public void BuyStaminaUL(ProductItem pitem, ItemData itemData)
    {
        if (pitem.payType == GameEnums.eRealCurrency)
        {
            if (pitem.skuData != null)
            {
                if (!string.IsNullOrEmpty(pitem.skuData.sku))
                {
                    if (isSyncGooglePrice)
                    {
                        var root = GetComponentInParent<UIRootMain>();
                        root.wallPanel.LockWithAnim();
                        root.navi.LockHWKey();
                        Singleton<GameMgr>.Instance.biller.PurchaseProduct(pitem.skuData.sku);
                    }
                }
            }
        }
    }


    public void BuyRewardBuff(ProductItem pitem, ItemData itemData)
    {
        if (pitem.payType == GameEnums.eRealCurrency)
        {
            if (pitem.skuData != null)
            {
                if (!string.IsNullOrEmpty(pitem.skuData.sku))
                {
                    if (isSyncGooglePrice)
                    {
                        var root = GetComponentInParent<UIRootMain>();
                        root.wallPanel.LockWithAnim();
                        root.navi.LockHWKey();
                        Singleton<GameMgr>.Instance.biller.PurchaseProduct(pitem.skuData.sku);
                    }
                }
            }
        }
    }


    public void BuyPromotionPackage(ProductItem pitem, ItemData itemData)
    {
        if (pitem.payType == GameEnums.eRealCurrency)
        {
            if (pitem.skuData != null)
            {
                if (!string.IsNullOrEmpty(pitem.skuData.sku))
                {
                    if (isSyncGooglePrice)
                    {
                        var root = GetComponentInParent<UIRootMain>();
                        root.wallPanel.LockWithAnim();
                        root.navi.LockHWKey();
                        Singleton<GameMgr>.Instance.biller.PurchaseProduct(pitem.skuData.sku);
                    }
                }
            }
        }
    }
    public void OnClickBuy()
    {
        if (null == selectedShopItem)
        {
            return;
        }
        // The tile is captured so that an action run later, after a confirm, still acts on the
        // tile chosen at the moment of the press.
        var curShopItem = selectedShopItem;
        var pitem = curShopItem.pitem;
        var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(pitem.itemID);
        // A shortage opens a popup whose confirm switches the shop to the category that sells the
        // missing currency.
        if (pitem.payType == GameEnums.eHardCurrency
            && Singleton<GameMgr>.Instance.sgMgr.hardCurrency < pitem.price.GetValue())
        {
            var root = GetComponentInParent<UIRootMain>();
            root.commonPopup.Open("POPUP_NEED_SKULLCOIN");
            root.commonPopup.onConfirm += () =>
            {
                root.shopPanel.OnClickShop(root.shopPanel.STR_HARD_CURRENCY_TYPE);
            };
            return;
        }
        else if (pitem.payType == GameEnums.eSoftCurrency
            && Singleton<GameMgr>.Instance.sgMgr.softCurrency < pitem.price.GetValue())
        {
            var root = GetComponentInParent<UIRootMain>();
            root.commonPopup.Open("POPUP_NEED_BILL");
            root.commonPopup.onConfirm += () =>
            {
                root.shopPanel.OnClickShop(root.shopPanel.STR_SOFT_CURRENCY_TYPE);
            };
            return;
        }
        else if (pitem.payType == GameEnums.eRealCurrency && isSyncGooglePrice == false)
        {
            var root = GetComponentInParent<UIRootMain>();
            root.commonPopup.Open("POPUP_SHOP_SYNC");
            return;
        }
        // The first matching property wins, so the order of these checks decides which Buy method
        // handles an item that has several properties.
        var subActions = new System.Action(
          () =>
          {
              if (itemData.HasProperty(GameEnums.eSoftCurrency))
              {
                  BuySoftCurrency(pitem, itemData);
              }
              else if (itemData.HasProperty(GameEnums.eHardCurrency))
              {
                  BuyHardCurrency(pitem, itemData);
              }
              else if (itemData.HasProperty(GameEnums.eStaminaRF))
              {
                  BuyStaminaRF(pitem, itemData);
              }
              else if (itemData.HasProperty(GameEnums.eStaminaEX))
              {
                  BuyStaminaEx(pitem, itemData);
              }
              else if (itemData.HasProperty(GameEnums.eStaminaUL))
              {
                  BuyStaminaUL(pitem, itemData);
              }
              else if (itemData.HasPropertyByRange(GameEnums.eBuffRewardBegin, GameEnums.eBuffRewardEnd))
              {
                  BuyRewardBuff(pitem, itemData);
              }
              else if (itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin, GameEnums.ePromotionPackEnd))
              {
                  BuyPromotionPackage(pitem, itemData);
              }
              // The tween, the tile update and the button refresh run after whichever Buy method
              // was called, including store purchases whose result is still pending.
              GHelper.BeginUITweener(curShopItem.goTweenTarget);
              curShopItem.UpdateByBuyEvent();
              UpdateBuyBtnState();
          }
      );

        // 보석 상품은 확인창 노출.
        if (pitem.payType == GameEnums.eHardCurrency)
        {
            var root = GetComponentInParent<UIRootMain>();
            root.commonPopup.Open("POPUP_BUY_CONFIRM");
            root.commonPopup.onConfirm += subActions;
        }
        else
        {
            // Pay types other than hard currency skip the confirm popup.
            subActions();
        }
    }


    /// <summary>
    /// Stamina items get a description with numbers, promotion packs get a list of their contents,
    /// and everything else gets plain localized text from itemData.dk.
    /// </summary>
    private void OnChangedLang()
    {

        if (null == selectedShopItem)
        {
            return;
        }
        var pitem = selectedShopItem.pitem;
        var itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(pitem.itemID);
        var staminaType = itemData.GetPropertyByRange(GameEnums.eStaminaBegin, GameEnums.eStaminaEnd);
        if (staminaType != GameEnums.eUnkown)
        {
            this.labelDescription.text = FormatStaminaDescription(itemData, pitem, staminaType);
            return;
        }
        else if (itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin, GameEnums.ePromotionPackEnd))
        {
            this.labelDescription.text = FormatPromotionPackage(itemData);
            return;
        }
        this.labelDescription.text = Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.dk);
    }


    /// <summary>
    /// A hard-currency refill inserts the full capacity. A charging-time refill inserts the max and
    /// the period in hours (21600 s / 60 / 60 = 6). An unlimited item inserts qty in whole hours
    /// (7200 gives 2, 5400 gives 1). Any other case inserts qty.
    /// </summary>
    private string FormatStaminaDescription(ItemData itemData, ProductItem pitem, GameEnums staminaType)
    {
        var lang = string.Empty;
        if (staminaType == GameEnums.eStaminaRF
            && pitem.payType == GameEnums.eHardCurrency)
        {
            var heroLv = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(Singleton<GameMgr>.Instance.sgMgr.heroLv);
            var staminaVal = heroLv.stamina + Singleton<GameMgr>.Instance.sgMgr.staminaEx;
            lang = GHelper.TryStringFormat(Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.dk), staminaVal);
        }
        else if (staminaType == GameEnums.eStaminaRF
           && pitem.payType == GameEnums.eChargingTimeCurrency)
        {
            lang = GHelper.TryStringFormat(Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.dk),
                Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimeMax,
                Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimePeriod / 60 / 60
            );
        }
        else if (staminaType == GameEnums.eStaminaUL)
        {
            lang = GHelper.TryStringFormat(Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.dk), pitem.qty.GetValue() / 3600);
        }
        else
        {
            lang = GHelper.TryStringFormat(Singleton<GameMgr>.Instance.dataMgr.GetLang(itemData.dk), pitem.qty.GetValue());
        }
        return lang;
    }
    /// <summary>
    /// Returns an empty string when itemData is not a PromotionPack. Otherwise each content's short
    /// text is formatted with its quantity, and contents with no item data are skipped.
    /// </summary>
    private string FormatPromotionPackage(ItemData itemData)
    {
        var lang = string.Empty;
        var promotionData = itemData as PromotionPack;
        if (promotionData == null)
        {
            return lang;
        }
        var sb = new StringBuilder();

        for (int i = 0; i < promotionData.packages.Count; ++i)
        {
            var itemIDQty = promotionData.packages[i];
            var pitemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(itemIDQty.itemID);
            if (pitemData == null)
            {
                continue;
            }
            var pitemLang = Singleton<GameMgr>.Instance.dataMgr.GetLang(pitemData.sdk);
            int qty = itemIDQty.qty.GetValue();
            // Buff durations are stored in seconds and rounded down to whole days, for example
            // 259200 gives 3 and 100000 gives 1.
            if (pitemData.HasPropertyByRange(GameEnums.eBuffRewardBegin, GameEnums.eBuffRewardEnd))
            {
                // 초를 일자로 바꿔서 표시함
                qty = qty / 60 / 60 / 24;
            }
            sb.Append(GHelper.TryStringFormat(pitemLang, qty));
            // ",  " is added after every package index except the last.
            if (i + 1 < promotionData.packages.Count)
            {
                sb.Append(",  ");
            }
        }
        return sb.ToString();
    }


    /// <summary>
    /// Re-enables the button on every call and expects selectedShopItem to be set. A charging-time
    /// item disables it when there is no free charging time or no remaining amount.
    /// </summary>
    public void UpdateBuyBtnState()
    {
        var buyBtnComponent = this.goBuyBtn.GetComponent<UIButton>();
        if (null != buyBtnComponent)
        {
            buyBtnComponent.isEnabled = true;
            if (this.selectedShopItem.pitem.payType == GameEnums.eChargingTimeCurrency)
            {
                if (!Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaTime()
                    || !Singleton<GameMgr>.Instance.slMgr.HasFreeChargingStaminaRemainAmt())
                {
                    buyBtnComponent.isEnabled = false;
                }
            }
        }
    }
}
