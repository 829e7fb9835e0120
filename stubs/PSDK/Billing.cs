// Stand-in for the publisher SDK's billing service (PSDK): a plain stand-in that answers unpaid; every purchase fails as not paid, restore finds nothing, prices are unknown. Only a test's own call to SetPaidForTests makes it answer paid, and to SetPriceForTests gives its products a price.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public enum BillerErrors { NoError, NotPaid }

    public enum PurchaseIAPResultCode { Success, Cancelled, Failed }

    public class InAppPurchaseItem
    {
        public string id;
        public string name;
        public string localizedPrice;
        public string currency;
        public string receipt;
        public string transactionId;
    }

    public class PurchaseIAPResult
    {
        public PurchaseIAPResultCode result;
        public string error;
        public InAppPurchaseItem purchasedItem;
    }

    public interface IPsdkBilling
    {
        void InitBilling();
        decimal GetPriceInLocalCurrency(string itemId);
        string GetISOCurrencySymbol(string itemId);
        void PurchaseItem(string itemId);
        void RestorePurchases();
        bool IsPurchased(string itemId);
    }

    public class PsdkBilling : IPsdkBilling
    {
        public bool isInitialized;
        public bool paid;
        public List<string> requested = new List<string>();
        public List<string> purchased = new List<string>();
        public decimal price;
        public string currency = "";

        /// <summary>For tests only: makes the current SDK's store answer paid (true) or unpaid (false).</summary>
        public static void SetPaidForTests(bool paid) { PSDKMgr.Instance.billing.paid = paid; }

        /// <summary>For tests only: gives every product of the current SDK's store this price and currency.</summary>
        public static void SetPriceForTests(decimal price, string currency) { PSDKMgr.Instance.billing.price = price; PSDKMgr.Instance.billing.currency = currency; }

        public void InitBilling()
        {
            PsdkEventSystem.Later(() =>
            {
                isInitialized = true;
                Debug.Log("PSDK: billing ready");
                if (PsdkEventSystem.Instance.onBillingInit != null) PsdkEventSystem.Instance.onBillingInit(BillerErrors.NoError);
            });
        }

        /// <summary>Unknown (0 and ""): no store answers here, unless a test gave a price.</summary>
        public decimal GetPriceInLocalCurrency(string itemId) { return price; }
        public string GetISOCurrencySymbol(string itemId) { return currency; }

        public void PurchaseItem(string itemId)
        {
            requested.Add(itemId);
            bool isPaid = paid;
            Debug.Log("PSDK: purchase " + itemId);
            PsdkEventSystem.Later(() =>
            {
                PsdkEventSystem ev = PsdkEventSystem.Instance;
                InAppPurchaseItem item = new InAppPurchaseItem { id = itemId, name = itemId, localizedPrice = "", currency = "" };
                PurchaseIAPResult res = new PurchaseIAPResult { purchasedItem = item };
                if (isPaid)
                {
                    item.receipt = "test-receipt";
                    item.transactionId = "test-" + requested.Count;
                    res.result = PurchaseIAPResultCode.Success;
                    if (!purchased.Contains(itemId)) purchased.Add(itemId);
                    Debug.Log("PSDK: purchase " + itemId + " paid (test)");
                }
                else
                {
                    res.result = PurchaseIAPResultCode.Failed;
                    res.error = "not paid";
                    Debug.Log("PSDK: purchase " + itemId + " failed: not paid");
                }
                if (ev.onBillingPurchased != null) ev.onBillingPurchased(res);
                if (isPaid && ev.onValidPurchaseResponseEvent != null) ev.onValidPurchaseResponseEvent("", "", itemId, true);
            });
        }

        /// <summary>Finds nothing, unless a test set it paid: then it reports the items bought here.</summary>
        public void RestorePurchases()
        {
            bool found = paid && purchased.Count > 0;
            Debug.Log("PSDK: restore purchases");
            PsdkEventSystem.Later(() => { if (PsdkEventSystem.Instance.onBillingPurchaseRestored != null) PsdkEventSystem.Instance.onBillingPurchaseRestored(found); });
        }

        public bool IsPurchased(string itemId) { return paid && purchased.Contains(itemId); }
    }
}
