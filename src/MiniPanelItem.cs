/*
 * One pack offer in the in-game shop popup. Init finds the configured store item whose info string
 * starts with this item's pack type, fills the labels, and keeps the product ID and butterfly
 * amount. Purchase then buys that ID and, in its result callback, adds the butterflies, saves and
 * calls OnPurchased.
 */
using TMPro;
using UnityEngine;

public class MiniPanelItem : MonoBehaviour
{
    /// <summary>
    /// Member names must equal the first word of an item's info string, because Init compares
    /// against ToString.
    /// </summary>
    public enum PackShortID
    {
        field,
        room,
        cage,
        net,
        jar,
        pack, // ladybug pack
    }

    public PackShortID packType = PackShortID.pack;


    public TextMeshProUGUI itemDisplayName;
    public TextMeshProUGUI itemDisplayDesc;
    public TextMeshProUGUI itemPrice;

    private string itemIdToPurchase;
    private int butterfliesToGive;

    public System.Action OnPurchased;

    public void Init()
    {
        foreach (GameConfig.ItemForSale item in Constants.Config.shopData.iaps)
        {
            // The info string is space separated, type first and amount second: e.g. "jar 250"
            // gives type "jar" and amount 250.
            string[] decodedItemInfo = item.itemInfo.Split(new char[1] { ' ' });

            if (decodedItemInfo[0] != packType.ToString())
                continue;

            int itemAmount = 0;
            string itemType = decodedItemInfo[0];
            decimal price = 0;
            string priceValue = "1.99";
            string currency = "$";

            // On a failed parse TryParse leaves itemAmount at 0, so the offer shows and grants 0.
            if (!int.TryParse(decodedItemInfo[1], out itemAmount))
            {
                OperationalManager.Log("Issues parsing Sam's stupid solution", true, null);
            }

            itemDisplayName.text = SingletonMonoPersistent<Loc>.Instance.GetTranslation(SingletonMonoPersistent<Loc>.Instance.GetStringID(item.itemDisplayName));
            itemDisplayDesc.text = itemAmount + " " + Loc.Get(140);
            this.butterfliesToGive = itemAmount;
            // For example, the pack type gives "com.norsano.ladybug.pack".
            itemIdToPurchase = "com.norsano.ladybug." + itemType;

            PersistentSelfGeneratingSingleton<BillingManager>.Instance.GetPriceAndCurrency(ref price, ref currency, itemIdToPurchase);

            priceValue = price.ToString();
            itemPrice.text = currency + priceValue;

            // Stops at the first match; with no match the labels keep their old text and no
            // product ID is stored.
            break;

        }
    }

    public void Purchase()
    {
        // Only the first callback grants anything; the other two are empty.
        PersistentSelfGeneratingSingleton<BillingManager>.Instance.PurchaseItem(itemIdToPurchase, (result) =>
        {
            SaveManager.Data.economy.Add(Currency.Butterflies, butterfliesToGive);
            SaveManager.Instance.SaveLocally();

            if (OnPurchased != null)
                OnPurchased();
        }, () => { }, () => { });
    }
}
