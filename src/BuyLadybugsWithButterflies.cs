/*
 * Adds the parsed number of ladybugs to the economy and saves locally each time Buy is called.
 * Setup reads that number from the second token of the item info.
 */
using TabTale;

public class BuyLadybugsWithButterflies : TransactionHandler
{
    /// <summary>
    /// Stays 1 until Setup parses the item info.
    /// </summary>
    int ladybugsAmount = 1;
    public override void Buy()
    {
        SaveManager.Data.economy.Add(Currency.Ladybugs, ladybugsAmount);
        SaveManager.Instance.SaveLocally();
    }

    public override void Setup(PanelShopItem aItem)
    {
        base.Setup(aItem);

        string[] tokens = item.configInfo.itemInfo.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        ladybugsAmount = int.Parse(tokens[1]);

        aItem.labelCost.text = "test";
        aItem.labelDescription.text = "test";
    }
}
