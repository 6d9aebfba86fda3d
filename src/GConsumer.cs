/*
 * Applies a completed store purchase to the player's saved state. It finds the product by the
 * purchase SKU, rejects anything not sold for real currency, and grants the reward through the
 * first matching item category. Each granting branch then records the achievement and analytics.
 * All state is reached through the managers on Singleton<GameMgr>.Instance. It returns true only
 * when a branch granted something. It returns false for an unknown SKU, a product not paid in real
 * currency, a pack whose data is not a PromotionPack, or an item that matches no category.
 */
using UnityEngine;

using OnePF;

public class GConsumer
{
    public static bool ConsumeByOnePFSKU( Purchase purchase )
    {
        ProductItem cProduct = Singleton<GameMgr>.Instance.dataMgr.FindProductItemByOnePFSKU(purchase.Sku);
		// An unknown SKU grants nothing, and the caller sees false.
		if (null == cProduct)
		{
			return false;
		}

        ItemData itemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(cProduct.itemID);
        // The payment type is checked only after the item data lookup, so the lookup runs even for
        // products that are rejected here.
        if (cProduct.payType != GameEnums.eRealCurrency)
        {
            return false;
        }

        double price = 0;
        SkuDetails skuDetails = Singleton<GameMgr>.Instance.biller.GetSKUDetails(cProduct.skuData.sku);
        if (null != skuDetails)
        {
            // On a failed parse TryParse sets price to 0, so analytics then log a zero price
            // rather than aborting the grant.
            if (double.TryParse(skuDetails.PriceValue, out price))
            {
                //NOP
            }
        }
        // With no SKU details both price and currency code stay empty or zero, but the purchase is
        // still granted.
        string currencyCode = null != skuDetails ? skuDetails.CurrencyCode : string.Empty;

        // A fresh key per consumption ties the LogTransaction and LogItem records of this purchase
        // together.
        string transactionId = GHelper.GetUniqueSerialKey();
        // The Google Play SKU is logged as both item name and SKU whatever store name the purchase
        // reports.
        string serialKey = cProduct.skuData.skuForGooglePlay;

        // Branch order decides the category: an item with several properties is handled only by
        // the first test it passes, with hard currency ahead of unlimited stamina, buffs and
        // packs.
        if (itemData.HasProperty(GameEnums.eHardCurrency))
        {
			Singleton<GameMgr>.Instance.sgMgr.AddHardCurrency(cProduct.qty.GetValue());
			Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(cProduct.itemID, cProduct.qty.GetValue());

			// The balance is read after AddHardCurrency, so buying a quantity of 100 from 50 logs
			// "100" with a balance of 150.
			Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "HardCurrencyPurchase"
											, cProduct.qty.GetValue().ToString(), Singleton<GameMgr>.Instance.sgMgr.hardCurrency);
			Singleton<GameMgr>.Instance.gaMgr.LogTransaction(transactionId, purchase.AppstoreName, price, 0, 0, currencyCode);
			Singleton<GameMgr>.Instance.gaMgr.LogItem(transactionId, serialKey, serialKey, "HardCurrency", price, 1, currencyCode);
			
            return true;
        }
        else if (itemData.HasProperty(GameEnums.eStaminaUL))
        {          
            // 식량 AddItem
            Singleton<GameMgr>.Instance.sgMgr.AddItem(cProduct.itemID, 1, 1, cProduct.qty.GetValue());
            // Achievement progress gets the product quantity, the same value passed as the fourth
            // AddItem argument.
            Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(cProduct.itemID, cProduct.qty.GetValue());

            Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "FoodUnlimitPurchase"
                                    , cProduct.itemID.ToString(), Singleton<GameMgr>.Instance.sgMgr.heroLv);
            Singleton<GameMgr>.Instance.gaMgr.LogTransaction(transactionId, purchase.AppstoreName, price, 0, 0, currencyCode);
            Singleton<GameMgr>.Instance.gaMgr.LogItem(transactionId, serialKey, serialKey, "StaminaUL", price, 1, currencyCode);
            return true;
        }
        else if (itemData.HasPropertyByRange(GameEnums.eBuffRewardBegin, GameEnums.eBuffRewardEnd))
        {
            //! 주의) 무적 수류탄 시간 증가 버프는 여기서 실제 보상을 주지 않고 로비에서 상점을 통해 구입(소모)하는 것으로 한다.
            // 무적 버프를 AddItem만 해야 한다.
            Singleton<GameMgr>.Instance.sgMgr.AddItem(cProduct.itemID, 1, 1, cProduct.qty.GetValue());
            // This branch only adds the buff item; no other buff reward is applied here.
            Singleton<GameMgr>.Instance.achieveKeeper.BoughtProductItem(cProduct.itemID, cProduct.qty.GetValue());

            Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "BuffPurchase"
                                    , cProduct.itemID.ToString(), Singleton<GameMgr>.Instance.sgMgr.heroLv);
            Singleton<GameMgr>.Instance.gaMgr.LogTransaction(transactionId, purchase.AppstoreName, price, 0, 0, currencyCode);
            Singleton<GameMgr>.Instance.gaMgr.LogItem(transactionId, serialKey, serialKey, "Buff", price, 1, currencyCode);
            return true;
        }
        else if (itemData.HasPropertyByRange(GameEnums.ePromotionPackBegin, GameEnums.ePromotionPackEnd))
        {
            // Pack contents need the PromotionPack subtype; plain ItemData with a pack property
            // returns false before granting anything.
            PromotionPack cPack = itemData as PromotionPack;
            if( null == cPack )
            {
                return false;
            }
            
            // Each entry is granted through its own category; entries matching none are skipped
            // silently.
            for( int i = 0; i < cPack.packages.Count; ++i )
            {
                ItemIDQty cPackItem = cPack.packages[i];
                ItemData cPackItemData = Singleton<GameMgr>.Instance.dataMgr.GetItemDataByID<ItemData>(cPackItem.itemID);
                // An entry with no item data is skipped, and the rest of the pack is still
                // granted.
                if( null == cPackItemData )
                {
                    continue;
                }
                
                if( cPackItemData.HasPropertyByRange(GameEnums.eGunBegin, GameEnums.eGunEnd) )
                {
                    // A gun already in the inventory is not added again, so owning it means the
                    // pack adds nothing for that entry.
                    if (Singleton<GameMgr>.Instance.sgMgr.FindInvItemByID(cPackItemData.id) == null)
                    {
                        Singleton<GameMgr>.Instance.sgMgr.AddItem(cPackItemData.id, 1, 1, 0);
                    }
                }                
                else if( cPackItemData.HasProperty(GameEnums.eHardCurrency) )
                {
                    Singleton<GameMgr>.Instance.sgMgr.AddHardCurrency(cPackItem.qty.GetValue());
                }
                else if( cPackItemData.HasProperty(GameEnums.eSoftCurrency) )
                {
                    Singleton<GameMgr>.Instance.sgMgr.AddSoftCurrency(cPackItem.qty.GetValue());
                }
                else if( cPackItemData.HasPropertyByRange(GameEnums.eBoostBegin, GameEnums.eBoostEnd))
                {
                    // Boosts pass the entry quantity as the third AddItem argument, whereas buff
                    // entries pass it as the fourth.
                    Singleton<GameMgr>.Instance.sgMgr.AddItem(cPackItemData.id, 1, cPackItem.qty.GetValue(), 0);
                }
                else if( cPackItemData.HasProperty(GameEnums.eStaminaEX) )
                {                           
                    // The stamina cap and the current stamina both grow by the entry quantity.
                    Singleton<GameMgr>.Instance.sgMgr.ExpandStamina(cPackItem.qty.GetValue());
                    Singleton<GameMgr>.Instance.sgMgr.ChargeStamina(cPackItem.qty.GetValue(), -1);
                }
                else if( cPackItemData.HasPropertyByRange(GameEnums.eBuffRewardBegin, GameEnums.eBuffRewardEnd) )
                {
                    Singleton<GameMgr>.Instance.sgMgr.AddItem(cPackItem.itemID, 1, 1, cPackItem.qty.GetValue());
                }
            }

            // The pack is marked bought only after all its entries are processed, keyed by the
            // product's item id.
            Singleton<GameMgr>.Instance.promotionMgr.BoughtPromotionPackage(cProduct.itemID);
    
            Singleton<GameMgr>.Instance.gaMgr.LogEvent("EconomyStats", "PromotionPackPurchase"
                                    , cProduct.itemID.ToString(), 0);
            Singleton<GameMgr>.Instance.gaMgr.LogTransaction(transactionId, purchase.AppstoreName, price, 0, 0, currencyCode);
            Singleton<GameMgr>.Instance.gaMgr.LogItem(transactionId, serialKey, serialKey, "PromotionPack", price, 1, currencyCode);			
            return true;
        }

        // Reached when the item matches none of the four categories.
        return false;
    }
}
