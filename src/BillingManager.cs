using System;
using TabTale.Plugins.PSDK;

/// <summary>
/// Prices, buys and restores the in-app products through the SDK billing that TabTaleManager wraps,
/// and tells the UI about each step.
/// </summary>
public class BillingManager : PersistentSelfGeneratingSingleton<BillingManager>
{
	public Action OnBillingInitBroadcast;
	public Action OnInitiatePurchaseBroadcast;
	public Action OnPurchaseCanceledBroadcast;
	public Action OnPurchaseFailBroadcast;
	public Action OnPurchaseSuccessBroadcast;
	public Action OnRestoreStartedBroadcast;
	public Action<bool> OnRestoreFinishedBroadcast;

	public bool IsInitalized {get; private set;}

	// Only the most recent PurchaseItem and RestorePurchases callers are answered.
	private Action<PurchaseDetails> onPurchaseSuccess;
	private Action onPurchaseCancel;
	private Action onPurchaseFail;
	private Action<bool> onRestoreFinished;

	public void Init()
	{
		TabTaleManager.Instance.OnBillingInitialized += BillingInitializedHandler;
		TabTaleManager.Instance.OnPurchaseCallback += PurchaseResultHandler;
		TabTaleManager.Instance.OnPurchasesRestored += PurchasesRestoredHandler;
		TabTaleManager.Instance.InitBilling();
	}

	/// <summary>
	/// Returns false, leaving price and currency as the caller set them, while billing is not ready,
	/// and false when the store gives no price for the product (no currency).
	/// </summary>
	public bool GetPriceAndCurrency(ref decimal price, ref string currency, string productId)
	{
		if (!IsInitalized)
			return false;

		TabTaleManager.Instance.GetBillingItems(productId, ref price, ref currency);
		return !string.IsNullOrEmpty(currency);
	}

	public void PurchaseItem(string productId, Action<PurchaseDetails> onSuccess, Action onCancel = null, Action onFail = null)
	{
		onPurchaseSuccess = onSuccess;
		onPurchaseCancel = onCancel;
		onPurchaseFail = onFail;

		if (OnInitiatePurchaseBroadcast != null)
			OnInitiatePurchaseBroadcast();

		OperationalManager.Log("Purchasing " + productId);
		TabTaleManager.Instance.Purchase(productId);
	}

	public void RestorePurchases(Action<bool> onFinished)
	{
		onRestoreFinished = onFinished;

		if (OnRestoreStartedBroadcast != null)
			OnRestoreStartedBroadcast();

		TabTaleManager.Instance.RestorePurchases();
	}

	public bool IsPurchased(string productId)
	{
		return TabTaleManager.Instance.IsPurchased(productId);
	}

	/// <summary>
	/// While the store reports the weekly subscription as bought, its saved expiration date is moved
	/// a week ahead; otherwise the saved date is left to run out. Asked again only after something
	/// sets Constants.shouldCheckSubscriptionFromService.
	/// </summary>
	public void CheckSubscription()
	{
		if (!IsInitalized)
			return;

		Constants constants = SingletonMonoPrefab<Constants>.Instance;
		constants.shouldCheckSubscriptionFromService = false;

		if (IsPurchased(Constants.subscriptionId))
		{
			DateTime now = TimeKeeper.Instance.GetLegitServerNowTime().ToUniversalTime();
			bool wasActive = SaveManager.Data.SubscriptionExpirationDate > now;
			SaveManager.Data.SubscriptionExpirationDate = now.AddDays(7);

			if (!wasActive)
				constants.NotifySubscriptionInfoChanged();
		}
	}

	private void BillingInitializedHandler()
	{
		IsInitalized = true;
		OperationalManager.Log("Billing initialized");

		if (OnBillingInitBroadcast != null)
			OnBillingInitBroadcast();
	}

	private void PurchaseResultHandler(PurchaseIAPResult res)
	{
		// The callbacks are cleared before they run, so a callback may start another purchase.
		Action<PurchaseDetails> onSuccess = onPurchaseSuccess;
		Action onCancel = onPurchaseCancel;
		Action onFail = onPurchaseFail;
		onPurchaseSuccess = null;
		onPurchaseCancel = null;
		onPurchaseFail = null;

		switch (res.result)
		{
			case PurchaseIAPResultCode.Success:
				decimal price = 0;
				string currency = null;
				TabTaleManager.Instance.GetBillingItems(res.purchasedItem.id, ref price, ref currency);

				PurchaseDetails details = new PurchaseDetails()
				{
					productID = res.purchasedItem.id,
					realCurrencyAmount = (int)Math.Round(price * 100),
					realCurrencyCode = res.purchasedItem.currency,
					receipt = res.purchasedItem.receipt,
					transactioName = res.purchasedItem.name,
					transactionId = res.purchasedItem.transactionId,
					transactionServer = "GOOGLE"
				};

				if (onSuccess != null)
					onSuccess(details);
				if (OnPurchaseSuccessBroadcast != null)
					OnPurchaseSuccessBroadcast();
				break;

			case PurchaseIAPResultCode.Cancelled:
				if (onCancel != null)
					onCancel();
				if (OnPurchaseCanceledBroadcast != null)
					OnPurchaseCanceledBroadcast();
				break;

			default:
				OperationalManager.Log("Purchase failed: " + res.error);
				if (onFail != null)
					onFail();
				if (OnPurchaseFailBroadcast != null)
					OnPurchaseFailBroadcast();
				break;
		}
	}

	private void PurchasesRestoredHandler(bool restored)
	{
		Action<bool> onFinished = onRestoreFinished;
		onRestoreFinished = null;

		if (onFinished != null)
			onFinished(restored);
		if (OnRestoreFinishedBroadcast != null)
			OnRestoreFinishedBroadcast(restored);
	}
}
