/*
 * Shows the weekly subscription price in up to three labels and starts the subscription purchase
 * on click. Analytics are logged for the click and again on completion, and the completion
 * callback also invokes HandleMenusAfterPurchase. Price text is refreshed in Start and on every
 * enable, and the scroll view is hidden each time the button is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class SubscriptionButton : MonoBehaviour
{
    [Header("Subscription Info Text Elements")]
    public TMPro.TextMeshProUGUI priceLabel;
    public TMPro.TextMeshProUGUI priceLabelScrollView;
    public TMPro.TextMeshProUGUI priceLabelLevelDetailsScreen;
    
    [Header("Others")]
    [SerializeField] GameObject scrollView;

    [SerializeField] private bool localizePriceText;
    
    [SerializeField] private MainMenuController menuController;

    string transactionID;

    /// <summary>
    /// Set up in the inspector to close or switch menus once the subscription is bought.
    /// </summary>
    [SerializeField] public UnityEvent HandleMenusAfterPurchase;

    // Use this for initialization
    void Start()
    {
        SubscriptionTextModification();
    }

    private void OnEnable()
    {
        SubscriptionTextModification();
        scrollView.SetActive(false);
    }

    /// <summary>
    /// Event listener for the subscription button
    /// </summary>
    public void OnClick()
    {
        Anl.LogEventSubscriptionUiInteraction("Click", Anl.lastSubscriptionLocation.ToString(), "Button");
        
        // The lambda runs only when the purchase reports success.
        SingletonMonoPrefab<Constants>.Instance.BuySubscription(() =>
        {
            Anl.LogEventSubscriptionUiInteraction("Unlocked", Anl.lastSubscriptionLocation.ToString(), "Complete");
            HandleMenusAfterPurchase.Invoke();
        });
    }


    void SubscriptionTextModification()
    {
        // When localization is off, the labels keep whatever text they were given in the
        // inspector.
        if (!localizePriceText)
        {
            return;
        }
        
        //modify the text in the shop to reflect the price and currency
        decimal price = 0;
        // Fallbacks used if the lookup does not fill them, which would show "0." + 0, that is
        // "0.0".
        string currency = "0.";
        
        //get the correct product ID
        transactionID = "com.norsano.ladybug.weeklysubscription";

        //actual modification
        PersistentSelfGeneratingSingleton<BillingManager>.Instance
            .GetPriceAndCurrency(ref price, ref currency, transactionID);
        // The first label is required, while the scroll view and level details labels are
        // optional.
        priceLabel.text = Loc.Get(240, currency + price);
        if (priceLabelScrollView != null)
        {
            priceLabelScrollView.text = Loc.Get(243, currency + price);
        }
        
        if (priceLabelLevelDetailsScreen != null)
        {
            priceLabelLevelDetailsScreen.text = Loc.Get(240, currency + price);
        }
    }
}
