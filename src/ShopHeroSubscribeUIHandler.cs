/*
 * Shows either the hero shop item or the subscribe panel, depending on subscription eligibility,
 * and never both. The choice is rebuilt on each enable and whenever the subscription info changes
 * while enabled.
 */
using UnityEngine;

public class ShopHeroSubscribeUIHandler :MonoBehaviour
{
	[SerializeField] private GameObject heroItem;
	[SerializeField] private GameObject subscribePanel;

	private void OnEnable()
	{
		SingletonMonoPrefab<Constants>.Instance.OnSubscriptionInfoChanged += OnSubscriptionInfoChanged;
		SetPanel();
	}

	private void OnDisable()
	{
		SingletonMonoPrefab<Constants>.Instance.OnSubscriptionInfoChanged -= OnSubscriptionInfoChanged;
	}

	private void OnSubscriptionInfoChanged()
	{
		SetPanel();
	}

	private void SetPanel()
	{
		heroItem.SetActive(!SingletonMonoPrefab<Constants>.Instance.IsEligibleForSubscription);
		subscribePanel.SetActive(SingletonMonoPrefab<Constants>.Instance.IsEligibleForSubscription);	
	}
}
