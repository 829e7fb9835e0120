/*
 * Sells a bundle of distinct random stickers for an in-game currency. Setup takes the bundle name
 * from the display name and the cost and sticker count from itemInfo. Buy checks the balance,
 * deducts the cost, hands out the stickers and logs an item-for-currency transaction. If the
 * balance is too low, it moves the item to the top of the list for that currency. Setup must run
 * first, or cost and stickerCount are still 0.
 */
using System;
using System.Collections.Generic;

public class BuyStickersForIngameCurrency : TransactionHandler
{
    #region Inspector properties/serialized fields
    public Currency currencyCost;
    #endregion

    #region Public properties
    #endregion

    #region Private properties

    private string stickerBundleName;
    private int stickerCount;
    private int cost;
    
    #endregion

    #region Unity events
    #endregion

    #region Private Methods
    #endregion

    #region Public Methods
    public override void Setup(PanelShopItem aItem)
    {
        base.Setup(aItem);

        stickerBundleName = aItem.configInfo.itemDisplayName;

        string[] tokens = aItem.configInfo.itemInfo.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // In this handler token 0 is the cost and token 1 is the count. For example, "200 3" costs
        // 200 for 3 stickers.
        cost = int.Parse(tokens[0]);
        stickerCount = int.Parse(tokens[1]);

        // The localized template is formatted with the sticker count as its only argument.
        aItem.labelDescription.text = string.Format(Loc.Get(143), stickerCount);
        aItem.labelCost.SetText("" + cost + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol (currencyCost));
    }

    public override void Buy()
    {
        Anl.LogEventForShopClick(stickerBundleName,stickerBundleName,"StickerBundle");
        if (SaveManager.Data.economy.Get(currencyCost) >= cost)
        {
            SaveManager.Data.economy.Add(currencyCost, -cost);
            //give random sticker set to player
            List<string> added = new List<string>();
            // Each pass grants one new sticker with amount 1 and the source tag "IAP". A
            // stickerCount of 0 deducts the cost and grants nothing.
            for (int i = 0; i < stickerCount; i++)
            {
                string sticker;
                // Redraws until the sticker has not already been given in this purchase. If
                // GetRandomSticker can return fewer distinct stickers than stickerCount, this loop
                // does not end.
                do
                {
                    sticker = ChestRewardMenu.GetRandomSticker();
                } while (added.Contains(sticker));
				
                added.Add(sticker);
                SaveManager.Data.stickerData.AddSticker(sticker, 1,"IAP");
            }

            //send transactions to the backend
            var itemValues = new Dictionary<string, object>();
            var itemEvent = new Dictionary<string, object>();
            var itemData = new Dictionary<string, object>();
            itemData.Add("itemAmount", 1);
            itemData.Add("itemName", stickerBundleName);
            itemData.Add("itemType", "StickerBundle");
            itemEvent.Add("item", itemData);
            Object[] itemEvents = { itemEvent };
            itemValues.Add("items", itemEvents);

            // Butterflies are logged as PREMIUM, and any other cost currency as GRIND.
            var currType = currencyCost == Currency.Butterflies ? "PREMIUM" : "GRIND";

            var gameValues = new Dictionary<string, object>();
            var spendEvent = new Dictionary<string, object>();
            var currencyData = new Dictionary<string, object>();
            currencyData.Add("virtualCurrencyAmount", cost);
            currencyData.Add("virtualCurrencyName", currencyCost.ToString());
            currencyData.Add("virtualCurrencyType", currType);
            spendEvent.Add("virtualCurrency", currencyData);
            Object[] spendEvents = { spendEvent };
            gameValues.Add("virtualCurrencies", spendEvents);

            // The item dictionary is passed before the spent-currency dictionary.
            Anl.LogTransactionDict("BuyStickerBundle", itemValues, gameValues);

        }
        else
        {
            item.MoveToTopOfTheList(currencyCost);
        }
    }
    #endregion

    #region Coroutines
    #endregion
}
