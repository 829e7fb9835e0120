/*
 * Routes the game's rewarded and interstitial ad requests to an IAds service given through Init,
 * which registers this object's handlers as the service's callbacks. Callers pass per-request
 * actions that are stored in fields and run later when the service reports show, close or result
 * events, so only the latest request's callbacks are kept. Interstitials pass several gates: the
 * enabled flag, the player's unlocked level, the forever-disabled flag and a per-location
 * placement list. A session-start interstitial is shown at once if already loaded, or else awaited
 * by a coroutine for a bounded time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Responsible for handling ad actions throughout the game.
/// </summary>
public class AdsManager : PersistentSelfGeneratingSingleton<AdsManager>
{
	[SerializeField] OpsDebugOptions debugOptions;
	[SerializeField] int minLevelToShowInterns;

	/// <summary>
	/// Null until Init runs; the show paths and IsAdReady check it and report failure or false
	/// instead of calling through.
	/// </summary>
	private IAds adsService = null;

	[Serializable]
	public class InterstitialPlacement
	{
		public string interstitialPlacement;
		public bool isEnabled;
	}

	[Header("InterstitialAds")]
	public bool areInterstitialsEnabled;
	/// <summary>
	/// Matched by exact placement name in ShowInterstitial; a location missing from the list or
	/// with isEnabled false ends in the failure callback.
	/// </summary>
	public List<InterstitialPlacement> interstitials;

	public Action OnAdsDisabledForever;

	public Action OnRewAdReady;
	/// <summary>
	/// Overwritten on each ShowRewardedAd call, so a second request before the first closes
	/// replaces the first one's callbacks.
	/// </summary>
	private Action onRewAdShow;
	private Action onRewAdSuccess;
	private Action onRewAdFailed;
	private Action onInterstitialOpen;
	private Action onInterstitialClosed;
	/// <summary>
	/// Set by OnInterstitialLoaded for the sessionStart location and cleared once that interstitial
	/// has been requested.
	/// </summary>
	private bool isSessionStartInterstitialLoaded;
	private Coroutine sessionStartRoutine;

	public bool IsWatchingRewardAd {get; private set;}
	string rvOrigin = "default";

	/// <summary>
	/// Must run before any ad is shown. Also clears areInterstitialsEnabled at once if ads are
	/// already disabled forever, since the subscription event only covers later changes.
	/// </summary>
	internal void Init(IAds adsServiceArg)
	{
		adsService = adsServiceArg;
		adsService.AddListenersRewardedAd (RewardedAdReadyHandler, RewardedAdNotReadyHandler, RewardedAdShowHandler, RewardedAdClosedWithResultHandler);
		adsService.AddListenersInterstitialAds (OnInterstitialLoaded, OnInterstitialFailedToLoad, OnInterstitialOpen, OnInterstitialClosed);

        Constants.Instance.OnSubscriptionInfoChanged += OnSubscriptionInfoChanged;
        if (Constants.Instance.AdsDisabledForever)
        {
            areInterstitialsEnabled = false;
        }
	}

	/// <summary>
	/// Callbacks are stored before the service call so the handlers can reach them; with no service
	/// only onFailed runs.
	/// </summary>
	public void ShowRewardedAd(string origin = "default", Action onShow = null, Action onSuccess = null, Action onFailed = null)
	{
		rvOrigin = origin;
        onRewAdShow = onShow;
        onRewAdSuccess = onSuccess;
        onRewAdFailed = onFailed;

		if (adsService != null)
		{
			adsService.ShowRewardedAd ();
			IsWatchingRewardAd = true;
		}
		else if(onFailed != null)
			onFailed ();
	}

	public bool IsAdReady()
	{
		return adsService != null && adsService.IsRewardedAdReady ();
	}

	/// <summary>
	/// Restores the audio muted by the show handler, then runs exactly one of the success or
	/// failure callbacks.
	/// </summary>
	private void RewardedAdClosedWithResultHandler(bool shouldReward)
	{
		OperationalManager.Log("rewarded ad close. Does user get reward? " + shouldReward);
		SingletonMonoPrefab<AudioManager>.Instance.RestoreAudio();

		if (shouldReward)
		{
			if(onRewAdSuccess != null)
				onRewAdSuccess ();
		}
		else
		{
			if(onRewAdFailed != null)
				onRewAdFailed ();
		}			

		IsWatchingRewardAd = false;
	}


	private void RewardedAdNotReadyHandler()
	{
	}

	private void RewardedAdReadyHandler()
	{
		OperationalManager.Log("Rew ad ready");
		if(OnRewAdReady != null)
			OnRewAdReady ();
	}

	void OnSubscriptionInfoChanged()
	{
		if (Constants.Instance.AdsDisabledForever)
		{
			areInterstitialsEnabled = false;
		}
	}


	private void RewardedAdShowHandler()
	{
        Anl.LogRewardedAdWatched(rvOrigin);
		OperationalManager.Log("showingRewAd");
		SingletonMonoPrefab<AudioManager>.Instance.MuteAudio();
		if(onRewAdShow != null)
			onRewAdShow ();
		IsWatchingRewardAd = true;
	}


	//////////////////////////////////////////////////
	/// INTERSTITIALS
	//////////////////////////////////////////////////

	public void ShowInterstitial(string location, Action onShow = null, Action onClosed = null, Action onFailed = null)
	{
		// Example: with startingInterstitialsLevel 3, a player whose lastUnlockedLevel is 3 gets
		// no interstitial; level 4 is the first that can.
		if (!areInterstitialsEnabled || SaveManager.Data.lastUnlockedLevel <= Constants.Config.startingLevelsAdsOptions.startingInterstitialsLevel)
		{
			if(onFailed != null)
				onFailed ();
			return;
		}

		// Checked on each call as well as in the subscription handler, latching the flag off so
		// later calls fail at the first gate.
		if (Constants.Instance.AdsDisabledForever)
		{
			areInterstitialsEnabled = false;
			if(onFailed != null)
				onFailed ();
			return;
		}

		if(adsService != null)
		{
			foreach (var placement in interstitials)
			{
				if (placement.interstitialPlacement == location && placement.isEnabled)
				{
					// Only the close callback is kept here; onShow and onFailed go straight to the
					// service.
					onInterstitialClosed = onClosed;
					adsService.ShowInterstitial(location,onShow,onFailed);

					return;
				}
			}
		}
		else
		{
			OperationalManager.Log("Ads Service is null!");
			if(onFailed != null)
				onFailed();
			return;
		}

		if(onFailed != null)
			onFailed();
	}

	public void ShowAppshelf()
	{
		ShowInterstitial("moreApps");
	}

	public void ShowSessionStartLocation(float maxWaitTime)
	{
		if (isSessionStartInterstitialLoaded)
		{
			ShowInterstitial("sessionStart");
			isSessionStartInterstitialLoaded = false;
		}
		else
		{
			// Any earlier wait is stopped so only one coroutine polls; a maxWaitTime of zero or
			// less just cancels without waiting.
			if (sessionStartRoutine != null)
				StopCoroutine(sessionStartRoutine);
			sessionStartRoutine = null;
			if (maxWaitTime > 0)
				sessionStartRoutine = StartCoroutine(TryShowSessionStartLocation(maxWaitTime));
		}
	}

	public void DisableAds(double days)
	{
		areInterstitialsEnabled = false;
		// Local time is used: 0.5 days sets the date twelve hours from now.
		SaveManager.Data.adsDisabledUntilThisDate = DateTime.Now.AddDays(days);
	}

	public void RemoveAdsForever()
	{
        OperationalManager.Log("Removing ads forever");
		areInterstitialsEnabled = false;
		// Saved at once so the permanent flag is stored before listeners react.
		SaveManager.Data.AdsDisabledForever = true;
		SaveManager.Instance.SaveLocally();
		if(OnAdsDisabledForever!=null)
			OnAdsDisabledForever ();
	}

	IEnumerator TryShowSessionStartLocation(float maxWaitTime)
	{
		float counter = 0.0f;
		// Polls once per frame, summing Time.deltaTime; with maxWaitTime 2 at 60 fps it gives up
		// after about 120 frames.
		while (!isSessionStartInterstitialLoaded)
		{
			counter += Time.deltaTime;
			if (counter >= maxWaitTime)
				yield break;

			// wait a frame and check again
			yield return new WaitForEndOfFrame();
		}

		ShowInterstitial("sessionStart");
		isSessionStartInterstitialLoaded = false;
	}

	public void OnInterstitialLoaded(string location)
	{
		// Only the sessionStart location is tracked; other loads are just logged.
		if (location == "sessionStart") {
			isSessionStartInterstitialLoaded = true;
		}

		OperationalManager.Log("OnInterstitialLoaded: " + location);
	}

	public void OnInterstitialOpen(string location)
	{
		OperationalManager.Log("OpeningInterstitial: " + location);
		SingletonMonoPrefab<AudioManager>.Instance.MuteAudio();
		if(onInterstitialOpen != null)
			onInterstitialOpen();
	}


	public void OnInterstitialClosed(string location)
	{
		SingletonMonoPrefab<AudioManager>.Instance.RestoreAudio();
		OperationalManager.Log("ClosingInterstitial: " + location);
		if(onInterstitialClosed != null)
			onInterstitialClosed();

	}

	public void OnInterstitialFailedToLoad(string location)
	{
		OperationalManager.Log("OnInterstitialFailedToLoad: " + location);
	}

}
