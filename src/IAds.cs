/*
 * Callers register listeners for interstitial and rewarded ad events, check whether a rewarded ad
 * is ready, and show a rewarded ad or an interstitial for a location with optional callbacks.
 */
using System;

/// <summary>
/// Ad back end used by AdsManager.
/// </summary>
public interface IAds
{
    void AddListenersInterstitialAds(Action<string> interstitialLoaded, Action<string> interstitialFailedToLoad, Action<string> interstitialShown, Action<string> interstitialClosed);
    void AddListenersRewardedAd(Action adReady, Action adNotReady, Action adShow, Action<bool> adClose);
    bool IsRewardedAdReady();
    void ShowRewardedAd();
    void ShowInterstitial(string location, Action onShowed = null, Action onFailed = null);
}
