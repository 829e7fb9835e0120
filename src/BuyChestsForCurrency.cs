using System.Collections.Generic;
using TMPro;

/// <summary>
/// Buys a chest with in-game currency. At most 4 chests can be held.
/// </summary>
public class BuyChestsForCurrency : TransactionHandler
{
    public ChestType chestType;
    public Currency currencyCost;
    private int cost;

    public override void Buy()
    {
        Anl.LogEventForShopClick(chestType.ToString(), chestType.ToString(), "Chest");
        // Short on currency with a free chest slot sends the player to the currency tab. With 4
        // chests, neither branch runs and only the click is logged.
        if (SaveManager.Data.economy.Get(currencyCost) < cost && SaveManager.Data.chestData.availableChests.Count < 4)
        {
            item.MoveToTopOfTheList(currencyCost);
        }
        // The first branch spends nothing, so the two balance checks cannot both pass.
        if (SaveManager.Data.economy.Get(currencyCost) >= cost && SaveManager.Data.chestData.availableChests.Count < 4)
        {
            SaveManager.Data.economy.Add(currencyCost, -cost);
            SaveManager.Data.chestData.AddChest(chestType);
            var anlx1 = new Dictionary<string, object>();
            var anli = new Dictionary<string, object>();
            var anle = new Dictionary<string, object>();
            anle.Add("itemAmount", 1);
            anle.Add("itemName", chestType.ToString());
            anle.Add("itemType", "Chest");
            anli.Add("item", anle);
            var anlItems = new object[] { anli };
            anlx1.Add("items", anlItems);

            var currType = currencyCost == Currency.Butterflies ? "PREMIUM" : "GRIND";
            var anli2 = new Dictionary<string, object>();
            var anlc = new Dictionary<string, object>();
            var anlcu = new Dictionary<string, object>();
            anlcu.Add("virtualCurrencyAmount", cost);
            anlcu.Add("virtualCurrencyName", currencyCost.ToString());
            anlcu.Add("virtualCurrencyType", currType);
            anlc.Add("virtualCurrency", anlcu);
            var anlCurr = new object[] { anlc };
            anli2.Add("virtualCurrencies", anlCurr);
            Anl.LogTransactionDict("BuyChests", anlx1, anli2);
        }
    }

    public override void Setup(PanelShopItem aItem)
    {
        base.Setup(aItem);
        // itemInfo is space-separated and its second token is the cost, so "X 250" gives 250.
        // int.Parse throws if that token is missing or is not an integer.
        var splitMe = aItem.configInfo.itemInfo.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        cost = int.Parse(splitMe[1]);
        aItem.labelDescription.text = Loc.Get(aItem.configInfo.itemDescription);
        UpdateBuyButton();
    }

    private void OnEnable()
    {
        // This is unsubscribed in OnDisable, so the button follows chest changes only while the
        // handler is enabled.
        SaveManager.Data.chestData.onChestListModified += OnChestsModified;
        UpdateBuyButton();
    }

    private void OnDisable()
    {
        // The unsubscribe is skipped when no SaveManager instance exists.
        if (SaveManager.InstanceExists)
        {
            SaveManager.Data.chestData.onChestListModified -= OnChestsModified;
        }
    }

    private void OnChestsModified()
    {
        UpdateBuyButton();
    }

    private void UpdateBuyButton()
    {
        // Uses the same 4-chest limit as Buy.
        if (SaveManager.Data.chestData.availableChests.Count < 4)
        {
            item.buttonBuy.interactable = true;
            item.labelCost.SetText(cost + SingletonMonoPrefab<Constants>.Instance.GetCurrencySymbol(currencyCost));
        }
        else
        {
            item.buttonBuy.interactable = false;
            item.labelCost.SetText(Loc.Get(30));
        }
    }
}
