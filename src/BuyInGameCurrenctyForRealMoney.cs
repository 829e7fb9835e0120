/*
 * Grants a configured in-game currency after a real-money purchase. The base class runs the
 * purchase and calls SetupIAP once a price has been found; SetupIAP reads the amount to grant and
 * shows it.
 */
using System;
using TabTale;
public class BuyInGameCurrenctyForRealMoney : BuyStuffForRealMoney
{
    #region Inspector properties/serialized fields
    public Currency currencyReward;
    #endregion

    #region Public properties
    #endregion

    #region Private properties

    private int rewardCount;
    #endregion
    #region Unity events
    #endregion

    #region Private Methods
    #endregion

    #region Public Methods

    protected override void FinishTransactionSuccessfully(PurchaseDetails pDet)
    {
        // Only credits the currency. The base class saves locally after this returns.
        SaveManager.Data.economy.Add(currencyReward, rewardCount);
    }

    protected override void SetupIAP()
    {
        string[] tokens = item.configInfo.itemInfo.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Token 0 is the product ID that the base Setup reads, and token 1 is the amount. For
        // example, "pack1 100" grants 100.
        rewardCount = int.Parse(tokens[1]);

        item.labelDescription.text = rewardCount + " " + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol (currencyReward);
    }


	#endregion

	#region Coroutines
	#endregion
}
