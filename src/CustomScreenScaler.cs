/*
 * On enable, sets this RectTransform's top and bottom offsets, making room for a banner ad when
 * banners apply. It shows or hides banners as the screen opens and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomScreenScaler : MonoBehaviour
{
	public float extraBannerPadding;
	public float topMargin = 30;
	public float bottomMargin = 30;
	public bool applyBannerAdMargin;
	public bool reverseBannerMargin;
	public bool hideBannerWhileActive;

	bool previousScreenHadBannersOn;

	private float finalTopMargin;
	private float finalBottomMargin;

	private void OnEnable()
	{
		// Margins restart at zero on each enable, so the bottom offset stays 0.
		finalTopMargin = 0f;
		finalBottomMargin = 0f;

		if (ShouldShowBanners)
		{
			if (applyBannerAdMargin)
			{
				finalTopMargin += SingletonMonoPrefab<Constants>.Instance.marginForBanner + extraBannerPadding;
				PluginManager.ShowBanners();
			}
			// This subtracts the banner margin; with both flags set, the net top margin is just
			// extraBannerPadding.
			if (reverseBannerMargin)
			{
				finalTopMargin -= SingletonMonoPrefab<Constants>.Instance.marginForBanner;
			}
		}

		RectTransform rect = GetComponent<RectTransform>();
		rect.offsetMin = new Vector2(rect.offsetMin.x, finalBottomMargin);
		// Negated, so a positive margin moves the top edge down.
		rect.offsetMax = new Vector2(rect.offsetMax.x, -finalTopMargin);

		if (hideBannerWhileActive)
		{
		    StartCoroutine(HideBannersDelayed());
		}
	}

    /// <summary>
    /// Hides banners twice, at 0.1 s and at 0.3 s after enabling.
    /// </summary>
    private IEnumerator HideBannersDelayed()
    {
        yield return new WaitForSeconds(0.1f);

        PluginManager.HideBanners();
        yield return new WaitForSeconds(0.2f);
        PluginManager.HideBanners();
	}

	private void OnDisable()
	{
		// Banners this screen showed are hidden on close, under the same conditions.
		if (ShouldShowBanners)
		{
			if (applyBannerAdMargin)
			{
				PluginManager.HideBanners();
			}
		}

		// Banners hidden while this screen was active are shown again on close, only when banners
		// apply.
		if (hideBannerWhileActive && ShouldShowBanners)
		{
			PluginManager.ShowBanners();
		}
	}

	private bool ShouldShowBanners
	{
		get
		{
			var bannersAvailable = PluginManager.AreBannersActivatedFromDashboard;
			var adsDisabledForever = SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever;
			var isRightPopupTrapSceneAlready = SaveManager.Data.lastUnlockedLevel >= 3;
			return bannersAvailable && !adsDisabledForever && isRightPopupTrapSceneAlready;
		}
	}
}
