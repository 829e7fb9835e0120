/*
 * Sells one chest type for an in-game currency from a shop panel. Setup reads the price from the
 * item's config string, and Buy deducts that price and adds the chest to the saved chest data. The
 * buy button follows the saved chest count through the chest list's change event. Both buying and
 * the button require fewer than four saved chests; at four the button is disabled and shows a
 * localized text instead of the price. Each purchase is reported as one analytics transaction
 * holding one item entry and one currency entry.
 */
using System.Collections.Generic;
using TMPro;

public class BuyChestsForCurrency : TransactionHandler
{
    public ChestType chestType;
    public Currency currencyCost;
    private int cost;

    public override void Buy()
    {
        Anl.LogEventForShopClick(chestType.ToString(), chestType.ToString(), "Chest");
        // When the player cannot afford the chest but has room for one, the panel switches to the
        // shop tab that sells the currency, and nothing is bought; the next check reads the
        // balance again and fails for the same reason.
        if (SaveManager.Data.economy.Get(currencyCost) < cost && SaveManager.Data.chestData.availableChests.Count < 4)
        {
            item.MoveToTopOfTheList(currencyCost);
        }
        if (SaveManager.Data.economy.Get(currencyCost) >= cost && SaveManager.Data.chestData.availableChests.Count < 4)
        {
            // The cost is removed by adding its negative; the check above guarantees the balance
            // is at least cost at this point.
            SaveManager.Data.economy.Add(currencyCost, -cost);
            SaveManager.Data.chestData.AddChest(chestType);
            var itemValues = new Dictionary<string, object>();
            var itemEvent = new Dictionary<string, object>();
            var itemData = new Dictionary<string, object>();
            itemData.Add("itemAmount", 1);
            itemData.Add("itemName", chestType.ToString());
            itemData.Add("itemType", "Chest");
            itemEvent.Add("item", itemData);
            var itemEvents = new object[] { itemEvent };
            itemValues.Add("items", itemEvents);

            // Butterflies are reported as the premium currency, and every other currency is
            // reported as grind.
            var currType = currencyCost == Currency.Butterflies ? "PREMIUM" : "GRIND";
            var gameValues = new Dictionary<string, object>();
            var spendEvent = new Dictionary<string, object>();
            var currencyData = new Dictionary<string, object>();
            currencyData.Add("virtualCurrencyAmount", cost);
            currencyData.Add("virtualCurrencyName", currencyCost.ToString());
            currencyData.Add("virtualCurrencyType", currType);
            spendEvent.Add("virtualCurrency", currencyData);
            var spendEvents = new object[] { spendEvent };
            gameValues.Add("virtualCurrencies", spendEvents);
            Anl.LogTransactionDict("BuyChests", itemValues, gameValues);
        }
    }

    public override void Setup(PanelShopItem aItem)
    {
        base.Setup(aItem);
        // itemInfo is split on spaces with empty entries dropped, and the second token is parsed
        // as the price, so "X 250" gives a cost of 250; fewer than two tokens or a non-numeric
        // second token throws here.
        var tokens = aItem.configInfo.itemInfo.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        cost = int.Parse(tokens[1]);
        aItem.labelDescription.text = Loc.Get(aItem.configInfo.itemDescription);
        UpdateBuyButton();
    }

    private void OnEnable()
    {
        // The handler is added on enable and removed on disable, so it is registered only while
        // the panel is active; the removal is skipped when no SaveManager instance exists any
        // more.
        SaveManager.Data.chestData.onChestListModified += OnChestsModified;
        UpdateBuyButton();
    }

    private void OnDisable()
    {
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
        // The cost label is the number followed by the currency symbol, for example 250 and then
        // the symbol.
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
