/*
 * Shop button that asks the billing manager to restore store purchases and disables itself once ad
 * removal is owned. On each enable its state follows the ads-disabled-forever flag, and in Setup
 * it follows the billing manager's purchase record. A successful restore that finds either of two
 * products purchased removes ads for good and disables the button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelShopRestorePurchases : MonoBehaviour
{
    public Button buttonRestore;
    public TextMeshProUGUI labelName;
    public Sprite enblButton;
    public Sprite disblButton;

    void OnEnable()
    {
        if (SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever)
        {
            buttonRestore.image.sprite = disblButton;
            buttonRestore.interactable = false;
        }
        else
        {
            buttonRestore.image.sprite = enblButton;
            buttonRestore.interactable = true;
        }
    }

    /// <summary>
    /// Each call adds one more click listener to the restore button.
    /// </summary>
    public void Setup()
    {
        buttonRestore.onClick.AddListener(() => {
            RestorePurchases();
        });
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        UpdateInfo();

        if (BillingManager.Instance.IsPurchased("com.norsano.ladybug.removeads"))
        {
            buttonRestore.image.sprite = disblButton;
            buttonRestore.interactable = false;
        }
        else
        {
            buttonRestore.image.sprite = enblButton;
            buttonRestore.interactable = true;
        }
    }

    private void OnLanguageChanged(SystemLanguage aPrevLanguage)
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        labelName.text = Loc.Get(168);
    }

    public void RestorePurchases()
    {
        // The callback gets the restore result; ads are removed and the button is disabled only
        // when the restore succeeded and one of the two products is recorded as purchased.
        BillingManager.Instance.RestorePurchases((resBool) =>
        {
            if(resBool && (BillingManager.Instance.IsPurchased("com.norsano.ladybug.removeads") || 
                BillingManager.Instance.IsPurchased("com.norsano.ladybug.bundlepack")))
            {
                AdsManager.Instance.RemoveAdsForever();
                buttonRestore.image.sprite = disblButton;
                buttonRestore.interactable = false;
            }
        });
    }
}
