/*
 * Persistent loading overlay whose visibility is the active state of its background. Show displays
 * it, frees unused assets, saves, resets the progress fill and starts the native activity
 * indicator, then runs the callback one frame later. Hide fills the bar, stops the indicator and
 * hides the overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : SingletonMonoPrefab<LoadingScreen>
{
    [SerializeField] private Image sliderLoading = null;
    [SerializeField] private RectTransform backgroundImageTransform = null;
    public LoadingScreenEpisodePanel episodePanel;

    public bool IsHidden
    {
        get
        {
            return !backgroundImageTransform.gameObject.activeSelf;
        }
    }

    public static void StartLoadingIndicator()
    {
        Handheld.StartActivityIndicator();
    }

    public static void StopLoadingIndicator()
    {
        Handheld.StopActivityIndicator();
    }

    public void DeactivateEpisodePanel()
    {
        episodePanel.gameObject.SetActive(false);
    }

    public void Hide()
    {
        // Calls after the first do nothing, so the indicator is stopped only once.
        if (IsHidden) return;
        SetSliderValue(1f);
        StopLoadingIndicator();
        backgroundImageTransform.gameObject.SetActive(false);
    }

    public void SetSliderValue(float aValue)
    {
        sliderLoading.fillAmount = aValue;
    }

    public void SetupEpisode(EpisodeInfo aEpisode)
    {
        // Skipped until assets are cached, leaving the episode panel as it was.
        if (!SaveManager.Data.areAssetsCached)
            return;
        episodePanel.gameObject.SetActive(true);
        episodePanel.Setup(aEpisode);
    }

    private IEnumerator CRDoAfterShow(Action onShown)
    {
        // Waiting one frame lets the overlay draw before onShown runs.
        yield return null;
        if (onShown != null) onShown();
    }

    public void Show(Action onShown)
    {
        backgroundImageTransform.gameObject.SetActive(true);

        Resources.UnloadUnusedAssets();
        SaveManager.Instance.SaveLocally();
        sliderLoading.fillAmount = 0;
        StartLoadingIndicator();

        StartCoroutine(CRDoAfterShow(onShown));

    }

    protected override void OnCreation()
    {

    }
}
