/*
 * Simulates interstitial and rewarded ads with scene objects. Showing an ad activates a GameObject
 * and fires the registered callbacks, and closing or finishing the ad deactivates it and reports
 * back. Callers register listeners first, and registering the interstitial listeners immediately
 * fires a load notification for the "sessionStart" placement.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdsEditor : PersistentSelfGeneratingSingleton<AdsEditor>, IAds
{
    public GameObject interstitialObject;
    public Text placementText;
    public GameObject rewardedAdObject;
    public Action<string> onInterstitialShown;
    public Action<string> onInterstitialClosed;

    public Action<string> onInterstitialLoaded;
    public Action<string> onInterstitialFailedToLoad;

    /// <summary>
    /// Placement from the last ShowInterstitial call, which CloseInterstitialAd reports. It stays
    /// set after closing and is null until the first show.
    /// </summary>
    private string currentlyVisibleAd;

    public Action<bool> onRewardedAdClose;
    public Action onRewardedAdReady;
    public Action onRewardedAdNotReady;
    public Action onRewardedAdShow;


    /// <summary>
    /// Each call replaces any earlier delegates rather than adding to them.
    /// </summary>
    public void AddListenersInterstitialAds(Action<string> interstitialLoaded, Action<string> interstitialFailedToLoad,
        Action<string> interstitialShown, Action<string> interstitialClosed)
    {
        onInterstitialShown = interstitialShown;
        onInterstitialClosed = interstitialClosed;

        onInterstitialLoaded = interstitialLoaded;

        // Runs after the loaded callback is stored, so the immediate load notification reaches it.
        Initialize();
    }

    void Initialize()
    {
        LoadInterstitial("sessionStart");
    }

    /// <summary>
    /// Nothing is loaded; the loaded callback fires synchronously with the given placement.
    /// </summary>
    public void LoadInterstitial(string location)
    {
        if (onInterstitialLoaded != null)
            onInterstitialLoaded(location);
    }

    /// <summary>
    /// Every call reports success after showing the object; onFailed is not invoked here.
    /// </summary>
    public void ShowInterstitial(string location, Action onShowed, Action onFailed)
    {
        currentlyVisibleAd = location;

        interstitialObject.SetActive(true);

        placementText.text = location;

        if (onInterstitialShown != null)
            onInterstitialShown(location);

        if (onShowed != null)
            onShowed();
    }

    public void CloseInterstitialAd()
    {
        interstitialObject.SetActive(false);

        if (onInterstitialClosed != null)
            onInterstitialClosed(currentlyVisibleAd);
    }

    public void AddListenersRewardedAd(Action adReady, Action adNotReady, Action adShow, Action<bool> adClose)
    {

        onRewardedAdReady = adReady;
        onRewardedAdNotReady = adNotReady;
        onRewardedAdShow = adShow;
        onRewardedAdClose = adClose;
    }

    public bool IsRewardedAdReady()
    {
        // Random.value lies in [0,1], so this reports ready about half the time and can differ
        // between consecutive calls.
        return UnityEngine.Random.value > 0.5f;
    }

    public void ShowRewardedAd()
    {
        OperationalManager.Log("showingRewardedAd");
        if (onRewardedAdShow != null)
            onRewardedAdShow();
        rewardedAdObject.SetActive(true);
    }

    /// <summary>
    /// The close callback runs before the object is hidden, so listeners still see the ad object
    /// active.
    /// </summary>
    public void WatchedRewardedAd(bool shouldReward)
    {
        if (onRewardedAdClose != null)
        {
            onRewardedAdClose(shouldReward);
        }
        rewardedAdObject.SetActive(false);
    }

    protected override void OnCreation()
    {
    }


}
