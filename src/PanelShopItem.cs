/*
 * One shop entry whose buying logic lives in a TransactionHandler prefab, loaded by the item's ID
 * and spawned as a child. Setup stores the config, creates the handler and lets it fill in the
 * labels, wires both buy buttons to the caller's callback, resets the local transform and
 * subscribes to language changes. The handler's Setup runs again on each later enable and on every
 * language change, which refreshes prices and texts. Buy forwards to the handler and then saves
 * locally, except for real-money handlers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelShopItem : MonoBehaviour
{
    public Button buttonBuy;
    public Button buttonBuyGolden;
    public Image promotionalBanner;
    public GameConfig.ItemForSale configInfo;
    public Image imageItem;
    public GameObject checkMark;
    public TextMeshProUGUI labelCost;
    public TextMeshProUGUI labelCostGolden;
    public TextMeshProUGUI labelDescription;
    public TextMeshProUGUI labelItemName;

    /// <summary>
    /// Null until Setup runs; RefreshPrices checks isSetupDone because OnEnable may be called
    /// before Setup has been called.
    /// </summary>
    private TransactionHandler handler;
    private bool isSetupDone;
    private bool isHardCurrency;

    public void Buy()
    {
        handler.Buy();
        // Handlers of type BuyStuffForRealMoney skip the local save here; for every other handler
        // the save follows Buy immediately.
        if(!(handler is BuyStuffForRealMoney))
        {
            SaveManager.Instance.SaveLocally();
        }
    }

    public void UseGoldButton()
    {
        buttonBuy.gameObject.SetActive(false);
        buttonBuyGolden.gameObject.SetActive(true);
        isHardCurrency = true;
    }

    public void MarkAsBought()
    {
        buttonBuy.gameObject.SetActive(false);
        buttonBuyGolden.gameObject.SetActive(false);
        checkMark.SetActive(true);
    }

    public void MarkAsNotBought()
    {
        buttonBuy.gameObject.SetActive(false);
        buttonBuyGolden.gameObject.SetActive(true);
        checkMark.SetActive(false);
    }

    public void Setup(UnityAction<PanelShopItem> aButtonClickEvent, GameConfig.ItemForSale itemInfo)
    {
        configInfo = itemInfo;
        // Loads the prefab named by the item ID from the IAPHandlers resources folder, parents it
        // to this panel and takes its TransactionHandler; a missing prefab throws here.
        handler = (Instantiate(Resources.Load("IAPHandlers/" + configInfo.itemID), this.transform) as GameObject).GetComponent<TransactionHandler>();
        handler.Setup(this);
        // Both buttons invoke the same callback with this panel, so the caller cannot tell the
        // normal click from the golden one.
        buttonBuy.onClick.AddListener(() => {
            aButtonClickEvent.Invoke(this);
        });

        buttonBuyGolden.onClick.AddListener(() => {
            aButtonClickEvent.Invoke(this);
        });
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        Loc.Instance.onLanguageChanged += OnLanguageChanged;
        isSetupDone = true;

        // The banner starts hidden and is shown with a fixed percentage text only for the four
        // listed item IDs; the text goes into the banner's first child.
        promotionalBanner.gameObject.SetActive(false);
        if(itemInfo.itemID == "ButterfliesForMoney4")
        {
            promotionalBanner.gameObject.SetActive(true);
            promotionalBanner.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "+100%";
        }
        if (itemInfo.itemID == "ButterfliesForMoney3")
        {
            promotionalBanner.gameObject.SetActive(true);
            promotionalBanner.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "+65%";
        }
        if (itemInfo.itemID == "ButterfliesForMoney2")
        {
            promotionalBanner.gameObject.SetActive(true);
            promotionalBanner.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "+40%";
        }
        if (itemInfo.itemID == "ButterfliesForMoney1")
        {
            promotionalBanner.gameObject.SetActive(true);
            promotionalBanner.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "+20%";
        }
    }

    private void RefreshPrices()
    {
        if (isSetupDone)
        {
            // Setting up the handler again recomputes and redraws the labels it owns, such as the
            // cost text.
            handler.Setup(this);
        }
    }

    void OnEnable()
    {
        RefreshPrices();
    }

    private void OnDestroy()
    {
        if (Loc.InstanceExists)
        {
            Loc.Instance.onLanguageChanged -= OnLanguageChanged;
        }
    }

    private void OnLanguageChanged(string aPrevLanguage)
    {
        handler.Setup(this);
    }

    /// <summary>
    /// Switches the parent shop to the tab that sells the given currency: Ladybugs open tab 1,
    /// Butterflies open tab 2, and any other currency changes nothing.
    /// </summary>
    public void MoveToTopOfTheList(Currency currency)
    {
        if(currency == Currency.Ladybugs)
        {
            GetComponentInParent<ShopController>().ShowTab(1);
        }

        if(currency == Currency.Butterflies)
        {
            GetComponentInParent<ShopController>().ShowTab(2);
        }
    }
}
