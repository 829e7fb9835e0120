/*
 * Shop panel that unlocks a hero as a pair of character names, priced by the first name's price
 * and currency. Initialize runs on every enable and after each purchase, and shows either the
 * unlocked state or the price; when a bundle is active for the first name, it also shows the
 * bundle elements and the time left. OnClickBuy spends the currency, adds both names to the saved
 * unlocked list, saves, notifies subscription listeners, logs analytics and runs Initialize again.
 * With too little currency it opens the tab that sells that currency instead.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelShopHero : MonoBehaviour
{
    /// <summary>
    /// Read at index 0 and index 1, so it needs at least two entries; only index 0 drives the
    /// price, currency and bundle lookups.
    /// </summary>
    [SerializeField] private string[] heroConfigPairNames;
    [SerializeField] private string analyticsCharUnlockName;
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private Image buyButtonImage;
    [SerializeField] private Sprite unlockedButtonSprite;
    [SerializeField] private GameObject[] bundleElements;
    [SerializeField] private TextMeshProUGUI timeLeftInBundle;
    private bool isUnlocked;
    private int price;
    private Currency currencyType;

    private void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        // An active subscription shows the hero as unlocked even if neither name was bought.
        if (IsCharacterUnlocked() || SingletonMonoPrefab<Constants>.Instance.IsSubscribed)
        {
            priceText.text = "Unlocked";
            isUnlocked = true;
            buyButtonImage.sprite = unlockedButtonSprite;
            SetBundleUiElements(false);
        }
        else
        {
            string heroName = heroConfigPairNames[0];
            price = SingletonMonoPrefab<Constants>.Instance.GetPriceFor(heroName);
            currencyType = SingletonMonoPrefab<Constants>.Instance.GetCurrencyFor(heroName);
            priceText.text = price + SingletonMonoPrefab<Constants>.Instance.GetSymbolFor(heroName);
            bool isBundle = SingletonMonoPrefab<Constants>.Instance.CheckForActiveBundle(heroConfigPairNames[0]);

            // The bundle elements are only switched on here; on the locked path with no active
            // bundle they keep whatever active state they already had.
            if (isBundle)
            {
                timeLeftInBundle.text = SingletonMonoPrefab<Constants>.Instance.GetRemainingHeroBundleTime();
                SetBundleUiElements(isBundle);
            }
        }
    }

    private void SetBundleUiElements(bool active)
    {
        foreach (var element in bundleElements)
        {
            element.SetActive(active);
        }
    }

    public void OnClickBuy()
    {
        if (!isUnlocked)
        {
            // isUnlocked is false on this path, so price and currencyType were set by the last
            // Initialize call.
            if (SaveManager.Data.economy.Get(currencyType) >= price)
            {
                SaveManager.Data.economy.Add(currencyType, -price);
                // Both names of the pair are added, so IsCharacterUnlocked finds the hero owned
                // through either name.
                SaveManager.Data.unlockedCharacters.Add(heroConfigPairNames[0]);
                SaveManager.Data.unlockedCharacters.Add(heroConfigPairNames[1]);
                SaveManager.Instance.SaveLocally();
                SingletonMonoPrefab<Constants>.Instance.NotifySubscriptionInfoChanged();
                LogUnlockTransaction(analyticsCharUnlockName, price, currencyType);
                // Running Initialize again switches the panel to its unlocked look and sets
                // isUnlocked, so later clicks do nothing.
                Initialize();
            }
            else
            {
                // Ladybugs send the player to tab 1, and any other currency sends them to tab 2.
                int tabNumber = currencyType == Currency.Ladybugs ? 1 : 2;
                GetComponentInParent<ShopController>().ShowTab(tabNumber);
            }
        }
    }

    private bool IsCharacterUnlocked()
    {
        // A price of zero or less for either name counts as free, so the hero is treated as
        // already unlocked.
        if(SaveManager.Data.unlockedCharacters.Contains(heroConfigPairNames[0]) || SaveManager.Data.unlockedCharacters.Contains(heroConfigPairNames[1]) ||
        SingletonMonoPrefab<Constants>.Instance.GetPriceFor(heroConfigPairNames[0]) <= 0 || SingletonMonoPrefab<Constants>.Instance.GetPriceFor(heroConfigPairNames[1]) <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds two nested payloads for the analytics call: an items array with one PlayableCharacter
    /// entry of amount 1, and a virtualCurrencies array with one entry holding the amount, the
    /// currency name and its type. Butterflies are reported as premium and any other currency as
    /// grind.
    /// </summary>
    private void LogUnlockTransaction(string product, int price, Currency currency)
    {
        var itemValues = new Dictionary<string, object>();
        var itemEvent = new Dictionary<string, object>();
        var item = new Dictionary<string, object>();
        item.Add("itemAmount", 1);
        item.Add("itemName", product);
        item.Add("itemType", "PlayableCharacter");
        itemEvent.Add("item", item);
        var itemsEvents = new object[] { itemEvent };
        itemValues.Add("items", itemsEvents);

        var currType = currency == Currency.Butterflies ? "PREMIUM" : "GRIND";
        var gameValues = new Dictionary<string, object>();
        var spendEvent = new Dictionary<string, object>();
        var virtualCurrency = new Dictionary<string, object>();
        virtualCurrency.Add("virtualCurrencyAmount", price);
        virtualCurrency.Add("virtualCurrencyName", currency.ToString());
        virtualCurrency.Add("virtualCurrencyType", currType);
        spendEvent.Add("virtualCurrency", virtualCurrency);
        var spendEvents = new object[] { spendEvent };
        gameValues.Add("virtualCurrencies", spendEvents);
        Anl.LogTransactionDict("UnlockCharacter", itemValues, gameValues);
    }
}
