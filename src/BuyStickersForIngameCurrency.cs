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

        string[] tmp = aItem.configInfo.itemInfo.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        cost = int.Parse(tmp[0]);
        stickerCount = int.Parse(tmp[1]);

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
            for (int i = 0; i < stickerCount; i++)
            {
                string sticker;
                do
                {
                    sticker = ChestRewardMenu.GetRandomSticker();
                } while (added.Contains(sticker));
				
                added.Add(sticker);
                SaveManager.Data.stickerData.AddSticker(sticker, 1,"IAP");
            }

            //send transactions to the backend
            var dict = new Dictionary<string, object>();
            var ikd = new Dictionary<string, object>();
            var nd = new Dictionary<string, object>();
            nd.Add("itemAmount", 1);
            nd.Add("itemName", stickerBundleName);
            nd.Add("itemType", "StickerBundle");
            ikd.Add("item", nd);
            Object[] a = { ikd };
            dict.Add("items", a);

            var currType = currencyCost == Currency.Butterflies ? "PREMIUM" : "GRIND";

            var vvdict = new Dictionary<string, object>();
            var vvcd = new Dictionary<string, object>();
            var vvcd2 = new Dictionary<string, object>();
            vvcd2.Add("virtualCurrencyAmount", cost);
            vvcd2.Add("virtualCurrencyName", currencyCost.ToString());
            vvcd2.Add("virtualCurrencyType", currType);
            vvcd.Add("virtualCurrency", vvcd2);
            Object[] vvaa = { vvcd };
            vvdict.Add("virtualCurrencies", vvaa);

            Anl.LogTransactionDict("BuyStickerBundle", dict, vvdict);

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
