/*
 * Revive offer panel. Ready stores the property cache and hides the panel and its wall; while
 * enabled the panel shows the revival price and a bottom banner and listens for billing consume
 * results. OnClickRevive first tries a direct revive; if that fails it buys shop item 201 and
 * raises a blocking wall until the consume result arrives, which retries the revive. OnClickRetire
 * logs a stage-fail event and moves to the result screen.
 */
using UnityEngine;
using OnePF;

public class UIRevivePanel : MonoBehaviour
{
    HeroPropertyCache hpc;

    public GameObject goConsumeWall;
    #region MonoBehaviour implementation
    
	public UILabel labelHardCurrency;

    public void Ready(HeroPropertyCache thatHpc)
    {
        hpc = thatHpc;
        gameObject.SetActive(false);
        goConsumeWall.SetActive(false);
    }
    #endregion
    public void OnEnable()
    {
        // The price is shown negated as a cost, e.g. a price of 5 appears as -5.
        labelHardCurrency.text = GHelper.TryStringFormat("{0}", - GameMgr.Instance.resultMgr.GetRevivalPrice());
        GameMgr.Instance.adMgr.ShowBottomBanner();
        // Added here and removed in OnDisable, so only an enabled panel handles consume results.
        GameMgr.Instance.biller.onConsumeResultEvent += this.BillingEventConsume;
    }
    public void OnDisable()
    {
        GameMgr.Instance.adMgr.HideBottomBanner();
        GameMgr.Instance.biller.onConsumeResultEvent -= this.BillingEventConsume;
    }
    public void BillingEventConsume(bool success, Purchase purchase)
    {
        if (success)
        {
            if (GameMgr.Instance.resultMgr.TryReviveHero())
            {
                gameObject.SetActive(false);
            }  
        }
        // The wall is cleared whether or not the purchase and revive succeeded, so the player is
        // not left blocked.
        goConsumeWall.SetActive(false);
    }

	public void OnClickRevive()
	{
        if (GameMgr.Instance.resultMgr.TryReviveHero())
        {
            gameObject.SetActive(false);
        }
        else {

            ProductItem pi = GameMgr.Instance.dataMgr.FindProductItemByShopID(201);
            if (null != pi && null != pi.skuData)
            {
                goConsumeWall.SetActive(true);
                GameMgr.Instance.biller.PurchaseProduct(pi.skuData.sku);
            }
        }

    }
    public void OnClickRetire()
    {
        gameObject.SetActive(false);
        GameMgr.Instance.gaMgr.LogEvent("StageStats", "StageCloseToFail", GameMgr.Instance.sgMgr.currentStageID.ToString(), 0);
        GameMgr.Instance.resultMgr.GoToResult(true, false);
    }
}
