/*
 * Shows debug info while the panel is enabled: the name of the last loaded config, set once, and
 * an ads status line that a coroutine refreshes every real-time second until the panel is
 * disabled.
 */
using System.Collections;
using TMPro;
using UnityEngine;


public class CheatPanel : MonoBehaviour
{

	public TextMeshProUGUI ageText;
	public TextMeshProUGUI adsCountdownText;
	public TextMeshProUGUI loadedConfig;

	private Coroutine countdown;

	private void OnEnable()
	{
		countdown = StartCoroutine(EnableAdsDisabledCountdown());
		loadedConfig.text = SaveManager.Data.lastLoadedGLD;
	}

	private void OnDisable()
	{
		StopCoroutine(countdown);
	}

	IEnumerator EnableAdsDisabledCountdown ()
	{
		while (true)
		{

			adsCountdownText.text = PersistentSelfGeneratingSingleton<AdsManager>.Instance.areInterstitialsEnabled ? "Ads are on!" : "Ads Disabled for: " + SaveManager.Data.adsDisabledUntilThisDate.Subtract(System.DateTime.Now).ToString();
            // This runs after the interstitial check, so the forever-disabled flag overrides
            // whatever text the previous assignment set.
            adsCountdownText.text = SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever ? "Ads disabled 5ever" : adsCountdownText.text;
            yield return new WaitForSecondsRealtime(1f);
		}
	}
}
