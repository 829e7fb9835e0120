/*
 * Drives a purchase feedback overlay from the billing manager's broadcasts, showing one of three
 * child visuals (loading, error, ok) inside holderPanel and playing the matching Animator state.
 * OnEnable subscribes and resets to a hidden panel, and OnDisable unsubscribes. Every transition
 * into loading or error starts a realtime timeout that hides the panel, and success hides it after
 * a shorter fixed delay. Activate and Deactivate both stop all coroutines, so at most one hide
 * timer is pending at a time. currentState is shared by every handler and decides whether a tap
 * can dismiss the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelMessage : MonoBehaviour
{
	public GameObject panelMap;
	public GameObject loading;
	public GameObject error;
	public GameObject okSign;

	public GameObject holderPanel;

	private Animator ani;

	/// <summary>
	/// Stays none while hidden and is set before Activate in each handler, because Activate itself
	/// leaves it unchanged.
	/// </summary>
	private PanelState currentState;

	/// <summary>
	/// Seconds of unscaled time before a loading or error panel hides itself.
	/// </summary>
	public float timeOutPeriod = 5f;

	void Awake()
	{
		ani = GetComponent<Animator>();
	}

	private void OnEnable()
	{
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnInitiatePurchaseBroadcast += InitiatePurchaseFeedback;
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnPurchaseCanceledBroadcast += CancelPurchase;
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnPurchaseFailBroadcast += FailPurchase;
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnPurchaseSuccessBroadcast += PurchaseSuccess;

		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnRestoreStartedBroadcast += InitiatePurchaseFeedback;
		PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnRestoreFinishedBroadcast += RestoreFinished;

		currentState = PanelState.none;
		Deactivate();
	}

	private void OnDisable()
	{
		// The unsubscribes are skipped when no billing manager instance exists.
		if (PersistentSelfGeneratingSingleton<BillingManager>.InstanceExists)
		{
			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnInitiatePurchaseBroadcast -= InitiatePurchaseFeedback;
			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnPurchaseCanceledBroadcast -= CancelPurchase;
			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnPurchaseFailBroadcast -= FailPurchase;
			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnPurchaseSuccessBroadcast -= PurchaseSuccess;

			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnRestoreStartedBroadcast -= InitiatePurchaseFeedback;
			PersistentSelfGeneratingSingleton<BillingManager>.Instance.OnRestoreFinishedBroadcast -= RestoreFinished;
		}
	} 

	/// <summary>
	/// A tap only dismisses a finished result; while loading, taps are ignored and the panel waits
	/// for a result event or the timeout.
	/// </summary>
	public void PressPanel()
	{
		if(currentState == PanelState.error || currentState == PanelState.ok)
		{
			Deactivate();
		}
	}

	// ******* CONTROLLING THE PANEL'S DISPLAY **************/
	private void Activate()
	{
		// Cancels a pending timeout or success close from the previous state, so it cannot hide
		// the panel that is now being shown.
		StopAllCoroutines();
		holderPanel.SetActive(true);

	}

	private void Deactivate()
	{
		holderPanel.SetActive(false);
		currentState = PanelState.none;

		StopAllCoroutines();
	}

	//***** HOW THE PANEL SHOULD BEHAVE IN THE DIFERENT ON OPERATION SCENARIOS *****//
	private void InitiatePurchaseFeedback()
	{
		currentState = PanelState.loading;

		Activate();

		loading.SetActive(true);
		error.SetActive(false);
		okSign.SetActive(false);

		// Restore start is routed here too, so restores share the same loading visuals and
		// timeout.
		ani.Play("LoadingButterfly");

		StartCoroutine(CheckTimeOut());
	}

	private void CancelPurchase()
	{
		Deactivate();
	}

	private void FailPurchase()
	{
		currentState = PanelState.error;

		Activate();

		loading.SetActive(false);
		error.SetActive(true);
		okSign.SetActive(false);

		ani.Play("Error");

		StartCoroutine(CheckTimeOut());
	}

	private void PurchaseSuccess()
	{
		// When the map panel is open, success shows nothing, and any loading state stays up until
		// its own timeout.
		if (panelMap.activeSelf)
		{
			return;
		}

		currentState = PanelState.ok;

		Activate();

		loading.SetActive(false);
		error.SetActive(false);
		okSign.SetActive(true);

		ani.Play("Ok");

		StartCoroutine(SuccessClose());

	}

	/// <summary>
	/// true is treated as a successful purchase and false as a failure, so a restore ends with the
	/// same ok or error visuals.
	/// </summary>
	private void RestoreFinished(bool restoreResult)
	{
		if (restoreResult)
			PurchaseSuccess();
		else
			FailPurchase();
	}

	private IEnumerator SuccessClose()
	{
		// Uses realtime, so the 1.5 second close still happens while the game is paused with a
		// time scale of zero.
		yield return new WaitForSecondsRealtime(1.5f);
		Deactivate();
	}

	private IEnumerator CheckTimeOut()
	{
		yield return new WaitForSecondsRealtime(timeOutPeriod);
		Deactivate();
	}

	private enum PanelState
	{
		none, loading, error, ok
	}
}
