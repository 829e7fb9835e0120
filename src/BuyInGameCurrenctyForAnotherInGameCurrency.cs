/*
 * Swaps an amount of one in-game currency for an amount of another. Setup reads the cost and
 * reward from the shop item's space-separated info string and fills the panel labels. Buy checks
 * the balance of the cost currency, moves both amounts through the economy and logs a transaction
 * built from two nested dictionaries. If the balance is too low, it hands the item the cost
 * currency to move to the top of the list. Setup must run before Buy, because cost and reward stay
 * 0 until it does and the base Setup assigns item.
 */
using System;
using System.Collections.Generic;

public class BuyInGameCurrenctyForAnotherInGameCurrency : TransactionHandler
{
    #region Inspector properties/serialized fields
	public Currency currencyCost;
	public Currency currencyReward;
	#endregion
	
	#region Public properties
	#endregion
	
	#region Private properties

    private int cost;
    private int reward;
    private string type;
	#endregion
	
	#region Unity events
	#endregion
	
	#region Private Methods
	#endregion
	
	#region Public Methods

    public override void Buy()
    {
        Anl.LogEventForShopClick(item.labelItemName.text,item.labelItemName.text,"InGameCurrSwap");
        // A balance exactly equal to cost is enough. For example, with 50 and a cost of 50 the
        // branch is taken and the balance ends at 0.
        if (SaveManager.Data.economy.Get(currencyCost) >= cost)
        {
            // The cost is subtracted by adding its negative, and this happens before the reward is
            // added.
            SaveManager.Data.economy.Add(currencyCost, -cost);
            SaveManager.Data.economy.Add(currencyReward, reward);

            // Butterflies are tagged PREMIUM, and every other currency is tagged GRIND. The same
            // rule is used for the cost side below.
            var rewCurrType = currencyReward == Currency.Butterflies ? "PREMIUM" : "GRIND";

            // Builds {"virtualCurrencies": [ {"virtualCurrency": {amount, name, type}} ]}, which
            // describes the currency received.
            var rewdict = new Dictionary<string, object>();
            var rewvcd = new Dictionary<string, object>();
            var rewcd = new Dictionary<string, object>();
            rewcd.Add("virtualCurrencyAmount", reward);
            rewcd.Add("virtualCurrencyName", currencyReward.ToString());
            rewcd.Add("virtualCurrencyType", rewCurrType);
            rewvcd.Add("virtualCurrency", rewcd);
            Object[] rewa = { rewvcd };
            rewdict.Add("virtualCurrencies", rewa);

            // Builds the same nested shape for the currency spent.
            var curCurrType = currencyCost == Currency.Butterflies ? "PREMIUM" : "GRIND";

            var curdict = new Dictionary<string, object>();
            var curvcd = new Dictionary<string, object>();
            var curcd = new Dictionary<string, object>();
            curcd.Add("virtualCurrencyAmount", cost);
            curcd.Add("virtualCurrencyName", currencyCost.ToString());
            curcd.Add("virtualCurrencyType", curCurrType);
            curvcd.Add("virtualCurrency", curcd);
            Object[] cura = { curvcd };
            curdict.Add("virtualCurrencies", cura);

            // The received-currency dictionary is passed before the spent-currency dictionary.
            Anl.LogTransactionDict("InGameCurrSwap", rewdict, curdict);


        }
        else
        {
            item.MoveToTopOfTheList(currencyCost);
        }
    }

    public override void Setup(PanelShopItem aItem)
    {
        base.Setup(aItem);

        // itemInfo needs at least three tokens: a type, the cost and the reward. For example,
        // "swap 50 5" gives a cost of 50 and a reward of 5. Fewer tokens throw
        // IndexOutOfRangeException, and non-numeric amounts throw FormatException.
        string[] tokens = aItem.configInfo.itemInfo.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        type = tokens[0];
        cost = int.Parse(tokens[1]);
        reward = int.Parse(tokens[2]);

        int currencyNameTextId = 141;

        // When the reward is Butterflies, a different localized currency-name ID is chosen.
        if(currencyReward == Currency.Butterflies)
        {
            currencyNameTextId = 140;
        }

        aItem.labelDescription.text = string.Format(Loc.Get(111),Loc.Get(item.configInfo.itemDisplayName+"_KEY"), reward,Loc.Get(currencyNameTextId));
        aItem.labelDescription.text = reward + " " +  SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol (currencyReward);
        // Shows the cost followed by the cost currency's symbol, for example "50" plus the symbol.
        aItem.labelCost.SetText("" + cost + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol (currencyCost));
    }

	#endregion
	
	#region Coroutines
	#endregion
}
