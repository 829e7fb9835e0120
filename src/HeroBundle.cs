/*
 * Shows the hero bundle offer with its time left and store price, and on purchase grants the
 * bundle's heroes, both currencies and chests, marks it bought, saves and leaves through the main
 * menu button. The product ID is set in OnEnable and reused by PurchaseBundle, so the panel must
 * have been enabled before a purchase.
 */
using Com.Tabtale.PublishingTools;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroBundle : MonoBehaviour
{
    public TextMeshProUGUI timerLabel;
    public TextMeshProUGUI priceLabel;
    public Button mainMenuButton;
    private string transactionID;

    private void OnEnable()
    {
        string timerText = string.Format("{0} {1}", Loc.Get(225), SaveManager.Data.GetHeroBundleTimeLeft());
        timerLabel.text = timerText;
        decimal dec = new decimal(0);
        string cur = "0.";
        transactionID = "com.norsano.ladybug.catbundlepack";
        // Fills dec and cur by reference; if nothing is written, dec stays 0.
        PersistentSelfGeneratingSingleton<BillingManager>.Instance.GetPriceAndCurrency(ref dec, ref cur, transactionID);
        string price;
        // A zero price shows localized text 229 instead of an amount; otherwise the currency comes
        // first, e.g. "$" and 4.99 give "$4.99".
        if (dec == 0)
        {
            price = Loc.Get(229);
        }
        else
        {
            price = string.Format("{0}{1}", cur, dec.ToString());
        }
        priceLabel.text = price;
        Anl.LogShopEntered("3", "heroBundle", "heroes", "mainMenu");
    }

    public void PurchaseBundle()
    {
        Anl.LogEventForShopClick(transactionID, "AdrienAndCatBundle", "HeroBundle");
        // The delegate grants the bundle contents; the two null arguments pass no further
        // callbacks.
        PersistentSelfGeneratingSingleton<BillingManager>.Instance.PurchaseItem(transactionID, delegate (PurchaseDetails res)
        {
            string[] array = SingletonMonoPrefab<Constants>.Instance.bundledHeroes;
            for (int i = 0; i < array.Length; i++)
            {
                SaveManager.Data.unlockedCharacters.Add(array[i]);
            }
            SaveManager.Data.economy.Add(Currency.Butterflies, Constants.Config.heroBundleInfo.bfAmount);
            SaveManager.Data.economy.Add(Currency.Ladybugs, Constants.Config.heroBundleInfo.lbAmount);
            // Adds one normal chest per unit of chestsAmount; zero adds none.
            for (int j = 0; j < Constants.Config.heroBundleInfo.chestsAmount; j++)
            {
                SaveManager.Data.chestData.AddChest(ChestType.Normal);
            }
            SaveManager.Data.bundleInfo.isBought = true;
            // Saved before the button is invoked, so the grant is written before leaving the
            // panel.
            SaveManager.Instance.SaveLocally();
            mainMenuButton.onClick.Invoke();
        }, null, null);
    }
}
