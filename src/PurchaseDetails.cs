/// <summary>
/// Result of a successful purchase, handed to the success callback of BillingManager.PurchaseItem.
/// </summary>
public class PurchaseDetails
{
    public string productID;
    /// <summary>
    /// In hundredths of the currency, so 4.99 is 499.
    /// </summary>
    public int realCurrencyAmount;
    public string realCurrencyCode;
    public string receipt;
    public string transactioName;
    public string transactionId;
    public string transactionServer;
}
