/*
 * Wraps the PSDK services (setup, interstitial locations, rewarded ads, billing, analytics,
 * rate-us and engagement) behind one persistent singleton and forwards SDK events to public Action
 * fields that game code fills in. Initialize must run first: it attaches every handler to
 * PsdkEventSystem once, sets up the SDK and starts reading the PSDK version file. The engagement
 * flow asks for a decision point, then races the SDK callback against a timeout; whichever
 * finishes first picks the GLD file name and passes it to RetrieveGLD, which fires
 * OnRetrieveCalled at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Audio;
using TabTale;
using TabTale.Plugins.PSDK;

///<summary> this class defines the TabtaleManager class component, a wrapper around the PSDK services: ads, billing, analytics, rate us and engagement.
/// </summary>
public class TabTaleManager : PersistentSelfGeneratingSingleton<TabTaleManager>, IAnalytics, IAds
{
    [SerializeField] private OpsDebugOptions debugOptions;

    #region Advertisements

    //Rewarded Ad events
    public Action<bool> onRewardedAdClose;
    public Action onRewardedAdReady;
    public Action onRewardedAdNotReady;
    public Action onRewardedAdShow;

    //Interstitial Ad
    public Action<string> onInterstitialLoaded;
    public Action<string> onInterstitialFailedToLoad;
    public Action<string> onInterstitialShown;
    public Action<string> onInterstitialClosed;
    #endregion



    #region Billing

    //Billing
    public Action OnBillingInitialized;
    public Action<PurchaseIAPResult> OnPurchaseCallback;
    public Action<string, string, string, bool> OnValidationCallback;
    public Action<bool> OnPurchasesRestored;
    #endregion

    #region Decision Point
    public Action OnGldLoaded;
    public Action OnGldReady;
    public Action<string> OnRetrieveCalled;

    /// <summary>
    /// Set by RetrieveGLD and never cleared, so it makes every later retrieval request a no-op.
    /// </summary>
    bool isGldFetched = false;
    bool isGldDownloaded = false;

    /// <summary>
    /// Set when the engagement callback for ourDecisionPoint arrives; GldTimeOutHandler checks it
    /// to skip the default-file fallback.
    /// </summary>
    bool engageReached = false;
    /// <summary>
    /// Set when the timeout wins the race; a later engagement callback then only excludes the user
    /// and leaves the default file in place.
    /// </summary>
    bool ddnaEngageTimeoutReached = false;

    /// <summary>
    /// Starts as the default name passed to SendDDNAEngageNeedGLD and is replaced by the
    /// engagement's gldVersion when one arrives, so the fallback paths retrieve whichever name was
    /// stored last.
    /// </summary>
    string gldFileNameToBeRetrieved;


    #endregion

    #region Miscellaneous
    //Miscellaneous

    public Action onSdkReady;

    #endregion

    /// <summary>
    /// Guards Initialize so handlers are attached and the SDK set up only once per instance.
    /// </summary>
    bool isInited = false;

    public bool IsPsdkLoaded
    {
        get { return isPsdkLoaded; }
    }
    /// <summary>
    /// Reports whether a GLD retrieval has been requested through RetrieveGLD, not whether the
    /// file's contents have arrived.
    /// </summary>
    public bool IsGldLoaded
    {
        get { return isGldFetched; }
    }

    bool isPsdkLoaded = false;

    /// <summary>
    /// Holds this starting value until RetrievePsdkVersion finishes, so GetPsdkVers returns it if
    /// called earlier.
    /// </summary>
    string psdkVers = "1.0.0";


    /// <summary>
    /// Repeated calls return at once, because every += below would otherwise attach the same
    /// handler again and each SDK event would reach it twice.
    /// </summary>
    public void Initialize()
    {
        if (isInited)
        {
            return;
        }

        isInited = true;

        if (PsdkEventSystem.Instance)
        {
            PsdkEventSystem.Instance.onResumeEvent += PsdkResumeHandler;
        }
        

        if (PsdkEventSystem.Instance)
        {

            PsdkEventSystem.Instance.onPsdkReady += PsdkReadyHandler;
        }


        //Tabtale SDK Events
        PsdkEventSystem.Instance.OnRequestEngagementCompleteEvent += OnRequestEngagement;

        PsdkEventSystem.Instance.onConfigurationReady += OnConfigReady;
        PsdkEventSystem.Instance.onConfigurationLoadedEvent += OnConfigLoadedEvent;

        //Tabtale SDK Events - Rewarded Ads
        PsdkEventSystem.Instance.onConfigurationLoaded += OnConfigLoaded;
        PsdkEventSystem.Instance.onRewardedAdWillShowEvent += RewardedAdShowHandler;
        PsdkEventSystem.Instance.onRewardedAdDidClosedWithResultEvent += RewardedAdClosedWithResultHandler;
       
        PsdkEventSystem.Instance.onRewardedAdIsReadyEvent += RewardedAdReadyHandler;
        PsdkEventSystem.Instance.onRewardedAdIsNotReadyEvent += RewardedAdNotReadyHandler;

        //Tabtale SDK Events - Location
        PsdkEventSystem.Instance.onLocationLoadedEvent += OnLocationLoaded;
        PsdkEventSystem.Instance.onLocationFailedEvent += OnLocationFailed;
        PsdkEventSystem.Instance.onShownEvent += OnLocationShown;
        PsdkEventSystem.Instance.onClosedEvent += OnLocationClosed;
        PsdkEventSystem.Instance.onConfigurationLoadedEvent += OnConfigurationLoaded;

        //Tab Tale sdk event - for psdk logic
        PsdkEventSystem.Instance.pauseGameMusicEvent += OnPauseGameMusicEvent;
        PsdkEventSystem.Instance.onBlockTouches += OnBlockTouches;
        PsdkEventSystem.Instance.onPlaySoundEvent += AppShelfOnPlaySound;



        //Tabtale SDK Events - IAP
        PsdkEventSystem.Instance.onBillingInit += OnBillingInit;
        PsdkEventSystem.Instance.onBillingPurchased += OnPurchased;
        PsdkEventSystem.Instance.onBillingPurchaseRestored += OnPurchaseRestored;

        //Tabtale SDK Events - Billing
        PsdkEventSystem.Instance.onValidPurchaseResponseEvent += OnValidatedProduct;
        // The service setup and AppIsReady run only when Setup returns true; the version coroutine
        // below starts either way.
        if (PSDKMgr.Instance.Setup(null, null))
        {
            Debug.Log("[TabTaleManager]Initiated psdk setup");

            IPsdkAppLifeCycleManager appLifecycle = PSDKMgr.Instance.GetAppLifecycleManager();
            appLifecycle.SetConfigParams(300L, 3600L, 10L);

            IPsdkAnalytics analyticsService = PSDKMgr.Instance.GetAnalyticsService();
            
            IPsdkRewardedAds rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
            // The rewarded-ads and location services need Setup here before IsAdReady, ShowAd,
            // IsLocationReady or Show are used.
            rewardedAdsService.Setup();
            
            IPsdkLocationManagerService locationManagerService = PSDKMgr.Instance.GetLocationManagerService();
            locationManagerService.Setup();
            
            IPsdkBilling billingService = PSDKMgr.Instance.GetBilling();

            IPsdkCrashTool crashService = PSDKMgr.Instance.GetCrashMonitoringToolService();

            IPsdkRateUs rateUsService = PSDKMgr.Instance.GetRateUs();

            IPsdkConsent consentService = PSDKMgr.Instance.GetConsentService();


            PSDKMgr.Instance.AppIsReady();
        }
        

        StartCoroutine(RetrievePsdkVersion());
    }

    /// <summary>
    /// Turns an age into a birth year by subtracting it from the current year, e.g. age 8 in year Y
    /// sends Y-8, and passes that to the audience service.
    /// </summary>
    public void SetCoppa(int age)
    {
        IPsdkAudience audience = PSDKMgr.Instance.GetAudience();
        int birthYear = DateTime.Now.Year - age;
        Debug.Log("[TabTaleManager]Setting coppa birthYear: " + birthYear);
        audience.SetBirthYear(birthYear);
    }

    public int GetAge()
    {
        IPsdkAudience audience = PSDKMgr.Instance.GetAudience();
        return audience.GetAge();
    }
    public void SetConsent() { }

    /// <summary>
    /// Reports the location first, then calls onFailed when the location is not ready or Show
    /// returns 0; onShowed runs right after a non-zero Show, not when the ad closes.
    /// </summary>
    public void ShowInterstitial(string location, System.Action onShowed, System.Action onFailed)
    {
        PSDKMgr.Instance.GetLocationManagerService().ReportLocation(location);
        IPsdkLocationManagerService locationService = PSDKMgr.Instance.GetLocationManagerService();

        if (!locationService.IsLocationReady(location))
        {
            if(onFailed != null)
            {
                onFailed();
            }

            return;
        }

        bool adShown = locationService.Show(location) != 0L;
        if (!adShown)
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        if(onShowed != null)
        {
            onShowed();
        }
    }

    #region psdk interstitial handlers
    /// <summary>
    /// Assigns rather than adds, so each call replaces the listeners set by the previous one;
    /// passing null silences that event.
    /// </summary>
    public void AddListenersInterstitialAds(Action<string> interstitialLoaded, Action<string> interstitialFailedToLoad, Action<string> interstitialShown, Action<string> interstitialClosed)
    {
        onInterstitialLoaded = interstitialLoaded;
        onInterstitialFailedToLoad = interstitialFailedToLoad;
        onInterstitialShown = interstitialShown;
        onInterstitialClosed = interstitialClosed;
    }
    /// <summary>
    /// The location handlers below forward only the location name to the matching listener and log
    /// the SDK attributes.
    /// </summary>
    void OnLocationLoaded(string location, long attributes)
    {
        if(onInterstitialLoaded != null)
        {
            onInterstitialLoaded(location);
        }

        Debug.Log("[TabTaleManager]location loaded: " + location +  "; attr: " + attributes);
    }

    void OnLocationFailed(string location, string psdkError)
    {
        if (onInterstitialFailedToLoad != null)
        {
            onInterstitialFailedToLoad(location);
        }

        Debug.Log("[TabTaleManager]failed to load location: " + location + "; Reason: " + psdkError);
    }

    void OnLocationShown(string location, long attributes)
    {
        if (onInterstitialShown != null)
        {
            onInterstitialShown(location);
        }

        Debug.Log("[TabTaleManager]showing location: " + location + "; attr: " + attributes);
    }

    void OnLocationClosed(string location, long attributes)
    {
        if (onInterstitialClosed != null)
        {
            onInterstitialClosed(location);
        }

        Debug.Log("[TabTaleManager]closing location: " + location + "; attr: " + attributes);
    }

    void OnConfigurationLoaded()
    {
        Debug.Log("[TabTaleManager]config loaded");
    }

    void OnLocationFailedEvent(string location)
    {
        Debug.Log("[TabTaleManager]location failed event : " + location);
    }

    void OnPauseGameMusicEvent(bool pauseMusic)
    {
    }

    void OnBlockTouches(bool pauseTouches)
    {
    }


    /// <summary>
    /// Plays SDK-supplied sounds through this object's AudioSource, adding one the first time none
    /// is present; a new clip replaces any clip already playing.
    /// </summary>
    void AppShelfOnPlaySound(AudioClip clip)
    {
        AudioSource audio = GetComponent<AudioSource>();
        if (audio == null)
            audio = gameObject.AddComponent<AudioSource>();
        audio.clip = clip;
        audio.Play();
    }
    #endregion
    #region psdk rewarded ads
    /// <summary>
    /// Same replace-not-add rule as AddListenersInterstitialAds.
    /// </summary>
    public void AddListenersRewardedAd(Action adReady, Action adNotReady, Action adShow, Action<bool> adClose)
    {
        onRewardedAdReady = adReady;
        onRewardedAdNotReady = adNotReady;
        onRewardedAdShow = adShow;
        onRewardedAdClose = adClose;
    }

    /// <summary>
    /// Returns false, with a log line, when the rewarded-ads service is not yet available.
    /// </summary>
    public bool IsRewardedAdReady()
    {
        IPsdkRewardedAds rewardedAds = PSDKMgr.Instance.GetRewardedAdsService();
        if (rewardedAds == null)
        {
            Debug.Log("[TabTaleManager]Rewarded Ads service not initialized!");
            return false;
        }

        return rewardedAds.IsAdReady();
    }

    /// <summary>
    /// Shows an ad only when one is ready; otherwise it just logs, and the caller learns of the
    /// outcome only through the rewarded-ad listeners.
    /// </summary>
    public void ShowRewardedAd()
    {

        IPsdkRewardedAds rewardedAds = PSDKMgr.Instance.GetRewardedAdsService();
        
        if (rewardedAds == null)
        {
            Debug.Log("[TabTaleManager]Rewarded Ads service not initialized!");
            return;
        }
        
        if (rewardedAds.IsAdReady())
        {
            rewardedAds.ShowAd();
        }
        else
        {
            Debug.Log("[TabTaleManager]Rewarded ad not ready");
        }
    }

    /// <summary>
    /// shouldReward comes from the SDK's close result; listeners decide whether to grant the reward
    /// from it.
    /// </summary>
    void RewardedAdClosedWithResultHandler(bool shouldReward)
    {
        if (onRewardedAdClose != null)
        {
            onRewardedAdClose(shouldReward);
        }
    }

    void RewardedAdNotReadyHandler()
    {
        if (onRewardedAdNotReady != null)
        {
            onRewardedAdNotReady();
        }
    }

    void RewardedAdReadyHandler()
    {
        if (onRewardedAdReady != null)
        {
            onRewardedAdReady();
        }
    }

    void RewardedAdShowHandler()
    {
        if (onRewardedAdShow != null)
        {
            onRewardedAdShow();
        }
    }
    #endregion
    #region psdk billing
    public void InitBilling()
    {
        IPsdkBilling billing = PSDKMgr.Instance.GetBilling();
        billing.InitBilling();
    }


    /// <summary>
    /// Returns both values through the ref parameters, filled from the billing service's local
    /// price and ISO currency symbol for that item id.
    /// </summary>
    public void GetBillingItems(string id, ref decimal cost, ref string currency)
    {
        IPsdkBilling billing = PSDKMgr.Instance.GetBilling();
        cost = billing.GetPriceInLocalCurrency(id);
        currency = billing.GetISOCurrencySymbol(id);
    }

    public void Purchase(string id)
    {
        IPsdkBilling billing = PSDKMgr.Instance.GetBilling();
        billing.PurchaseItem(id);
    }

    public void RestorePurchases()
    {
        IPsdkBilling billing = PSDKMgr.Instance.GetBilling();
        billing.RestorePurchases();
    }

    public bool IsPurchased(string itemID)
    {
        IPsdkBilling billing = PSDKMgr.Instance.GetBilling();
        return billing.IsPurchased(itemID);
    }

    /// <summary>
    /// Forwards to OnBillingInitialized whatever BillerErrors value arrives; the error is not
    /// passed on.
    /// </summary>
    void OnBillingInit(BillerErrors err)
    {
        if (OnBillingInitialized != null)
        {
            OnBillingInitialized();
        }

        Debug.Log("[TabTaleManager]Billing issue: ");
    }

    void OnValidatedProduct(string price, string currency, string productId, bool isValid)
    {
        if (OnValidationCallback != null)
        {
            OnValidationCallback(price, currency, productId, isValid);
        }
    }

    /// <summary>
    /// Listeners receive the result before it is logged; only Success, Cancelled and Failed are
    /// logged, any other code passes through silently.
    /// </summary>
    void OnPurchased(PurchaseIAPResult res)
    {
        if (OnPurchaseCallback != null)
        {
            OnPurchaseCallback(res);
        }

        switch (res.result)
        {
            case PurchaseIAPResultCode.Success:
                Debug.Log("Just Purchased: " + res.purchasedItem.name + " id: " + res.purchasedItem.id + " price: " + res.purchasedItem.localizedPrice + " " + res.purchasedItem.currency + " receipt " + res.purchasedItem.receipt + " transaction id" + res.purchasedItem.transactionId);
                IPsdkAnalytics analytics = PSDKMgr.Instance.GetAnalyticsService();
                break;

            case PurchaseIAPResultCode.Cancelled:
                Debug.Log("[TabTaleManager]Purchase cancelled");
                break;

            case PurchaseIAPResultCode.Failed:
                Debug.Log("[TabTaleManager]Purchase failed with error: " + res.error);
                break;
        }
    }

    void OnPurchaseRestored(bool res)
    {
        if (OnPurchasesRestored != null)
        {
            OnPurchasesRestored(res);
        }
    }
    #endregion
    #region psdk analytics

    /// <summary>
    /// The three analytics methods log and return when the service is null; simple events pass
    /// false and timed events true as the last LogEvent argument.
    /// </summary>
    public void LogSimpleEvent(string eventName, IDictionary<string, object> eventParams)
    {
        IPsdkAnalytics analytics = PSDKMgr.Instance.GetAnalyticsService();
        if (analytics == null)
        {
            Debug.Log("[TabTaleManager.cs]PSDK Analytics not initialized yet.");
            return;
        }
        analytics.LogEvent(4L, eventName, eventParams, false);
    }

    /// <summary>
    /// A timed event is closed by LogTimedEventEnd with the same eventName.
    /// </summary>
    public void LogTimedEvent(string eventName, IDictionary<string, object> eventParams)
    {
       IPsdkAnalytics analytics = PSDKMgr.Instance.GetAnalyticsService();
       if(analytics == null)
       {
            Debug.Log("[TabTaleManager.cs]PSDK Analytics not initialized yet.");
            return;
       }
        analytics.LogEvent(1L, eventName, eventParams, true);
    }

    public void LogTimedEventEnd(string eventName, IDictionary<string, object> eventParams)
    {
        IPsdkAnalytics analytics = PSDKMgr.Instance.GetAnalyticsService();
        if (analytics == null)
        {
            Debug.Log("[TabTaleManager.cs]PSDK Analytics not initialized yet.");
            return;
        }
        analytics.EndLogEvent(eventName, eventParams);
    }

    #endregion

    #region rate us
    /// <summary>
    /// The dialog appears only when the SDK reports its large satisfaction point as reached, and
    /// Show is always called with false.
    /// </summary>
    public void RateUs(bool isLargeSatisfactionPoint = true)
    {
        IPsdkRateUs rate = PSDKMgr.Instance.GetRateUs();
        if (rate.LargeSatisfactionPointReached())
        {
            rate.Show(false);
        }
    }

    /// <summary>
    /// Stores the flag in the local save before telling the SDK, so the choice survives even if the
    /// SDK call fails.
    /// </summary>
    public void SetNeverShowRate()
    {
        SaveManager.Data.neverShowRate = true;
        SaveManager.Instance.SaveLocally();
        TabTale.Plugins.PSDK.PSDKMgr.Instance.GetRateUs().NeverShow();
    }
    #endregion

    #region cms/engagement

    #region constants

    /// <summary>
    /// Decision point name and the test key/value pair sent with every engagement request from this
    /// class.
    /// </summary>
    public const string ourDecisionPoint = "newSession";
    public const string test_name = "test_name";
    public const string test_nameValue = "subscriptionAutoPopup";
    #endregion


    /// <summary>
    /// Starts the engagement request that decides which GLD file to load. On success a timeout of
    /// timeOut seconds begins; on failure the retry coroutine takes over. Either way defaultGld is
    /// stored first so both fallback paths can retrieve it.
    /// </summary>
    public void SendDDNAEngageNeedGLD(string defaultGld = "gameConfig", float timeOut = 10f)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("excludeUser", SaveManager.Data.excludeUser);
        parameters.Add(test_name, test_nameValue);

        gldFileNameToBeRetrieved = defaultGld;

        if (SendDDNAEngage(ourDecisionPoint, parameters))
        {
            Debug.Log("[TabTaleManager]sent game start engagement");
            StartCoroutine(GldTimeOutHandler(timeOut, defaultGld));
        }
        else
        {
            Debug.Log("[TabTaleManager]failed sending game start engagement. Trying again in 1 second. Number of tries left: " + engagementAttempts  );
            // The retry coroutine is given this call's timeOut, and it waits 1 s between tries.
            StartCoroutine(ReattemptEngage(defaultGld, timeOut));
        }
    }

    /// <summary>
    /// Returns false when no analytics service exists yet, otherwise whatever RequestEngagement
    /// reports.
    /// </summary>
    bool SendDDNAEngage(string decisionPoint, Dictionary<string, object> parameters)
    {
        IPsdkAnalytics analytics = PSDKMgr.Instance.GetAnalyticsService();
        if (analytics != null)
        {
            return analytics.RequestEngagement(decisionPoint, parameters);
        }
        else
        {
            Debug.Log("analytics service is null for the purpose of sending engagement.");
            return false;
        }
    }

    /// <summary>
    /// Uses real time, so a paused or slowed timescale does not stretch the wait. If no engagement
    /// callback arrived by then, the user is excluded and the default file is retrieved.
    /// </summary>
    IEnumerator GldTimeOutHandler(float timeOut, string defaultGLD)
    {
        yield return new WaitForSecondsRealtime(timeOut);

        if (engageReached)
        {
            //got engagment, nothing to do
            yield break;
        }

        ddnaEngageTimeoutReached = true;
        Debug.Log("Time out for engagement reached. Downloading default GLD");

        ExcludeUser();
        RetrieveGLD(defaultGLD);
    }

    /// <summary>
    /// Shared across calls and never reset, so retries spent by one attempt reduce those left for
    /// later ones.
    /// </summary>
    int engagementAttempts = 5;
    /// <summary>
    /// The do-while makes at least one attempt. Starting from 5 with every send failing, the
    /// counter goes 4,3,2,1,0, giving five tries with a 1 s wait after each before the default file
    /// is retrieved.
    /// </summary>
    IEnumerator ReattemptEngage(string defaultGld = "gameConfig", float timeOut = 10f)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("excludeUser", SaveManager.Data.excludeUser);
        parameters.Add(test_name, test_nameValue);

        gldFileNameToBeRetrieved = defaultGld;
        do
        {
            engagementAttempts--;

            if (SendDDNAEngage(ourDecisionPoint, parameters))
            {
                Debug.Log("[TabTaleManager]sent game start engagement succesfully eventually");
                StartCoroutine(GldTimeOutHandler(timeOut, defaultGld));
                yield break;
            }
            else
            {
                Debug.Log("[TabTaleManager]failed sending game start engagement. Trying again in 1 second. Number of tries left: " + engagementAttempts);
                yield return new WaitForSecondsRealtime(1f);
            }
        }
        while (engagementAttempts > 0);

        Debug.Log("[TabTaleManager]failed sending game start engagement. No more attempts left. Retrieving default GLD file!");
        ExcludeUser();

        RetrieveGLD(gldFileNameToBeRetrieved);
    }

    /// <summary>
    /// Persists the exclusion flag locally and reports it to analytics; the saved value is sent
    /// with the next engagement request.
    /// </summary>
    void ExcludeUser(bool userExcluded = true)
    {
        Debug.LogError("alex == user excluded:: " + userExcluded);
        SaveManager.Data.excludeUser = userExcluded;
        SaveManager.Instance.SaveLocally();
        Anl.Log(Anl.Event.removeUserswith, Anl.Params.excludeUser, SaveManager.Data.excludeUser);
    }
    /// <summary>
    /// The response must hold a nested "parameters" dictionary; without it the user is excluded and
    /// nothing is retrieved here, leaving the timeout to load the default. The nested value must be
    /// a Dictionary&lt;string, object&gt; or the cast below throws.
    /// </summary>
    void OnRequestEngagement(string decisionPoint, Dictionary<string, object> parameters)
    {
        Debug.Log("[TabTaleManager]Decision point callback received");

        if (ddnaEngageTimeoutReached)
        {
            Debug.Log("[TabTaleManager]Timeout reached. Leaving default gameconfig file");
            ExcludeUser(true);

            return;
        }

        Debug.LogError(JsonUtils.ToJsonString(parameters));
        if (!parameters.ContainsKey("parameters"))
        {
            Debug.LogError("alex == no parameters key");
            ExcludeUser(true);
            return;
        }
        else
        {
            ExcludeUser(false);
        }
        
        parameters = (Dictionary<string, object>)parameters["parameters"];
        Debug.Log("[TabTaleManager]parameters in engage callback");

        foreach (KeyValuePair<string, object> item in parameters)
        {
            Debug.Log("Key: " + item.Key + " Val: " + item.Value.ToString());

        }
        // Only the newSession decision point triggers retrieval; a gldVersion entry overrides the
        // stored default, otherwise the default name is used.
        if (decisionPoint == ourDecisionPoint)
        {
            string gldFile = null;
            if (parameters.ContainsKey("gldVersion"))
            {
                gldFile = Convert.ToString(parameters["gldVersion"]);
                Debug.LogError("alex, gldFile: " + gldFile);
                gldFileNameToBeRetrieved = gldFile;
            }
            PsdkUtils.NativeLog(string.Format("config returned: {0}", gldFile));
            Debug.Log(string.Format("config returned: {0}", gldFile));

            // Set before RetrieveGLD so the pending timeout sees the callback as handled and skips
            // its fallback.
            engageReached = true;
            RetrieveGLD(gldFileNameToBeRetrieved);

        }

    }

    /// <summary>
    /// One-shot: the first caller's name reaches OnRetrieveCalled, and all later calls return early
    /// whichever path they come from.
    /// </summary>
    void RetrieveGLD(string gldName)
    {
        if (isGldFetched)       //If GLD has been fetched no need to do it again
        {
            return;
        }
        if (OnRetrieveCalled != null)
        {
            OnRetrieveCalled(gldName);
        }
        isGldFetched = true;
    }

    #endregion

    #region convenience methods
    /// <summary>
    /// Reads the version text shipped under StreamingAssets through WWW; if loading reports an
    /// error, a fixed fallback string is stored instead.
    /// </summary>
    IEnumerator RetrievePsdkVersion()
    {
        WWW data = new WWW(Application.streamingAssetsPath + "/psdk/versions/PSDKCore.unitypackage.version");

        yield return data;

        if (string.IsNullOrEmpty(data.error))
        {
            psdkVers = data.text;
            Debug.Log("[TabTaleManager]psdk vers file found! Setting to " + psdkVers);
        }
        else
        {
            Debug.Log("[TabTaleManager]psdk vers file not found! Setting to 4.5.1.0.0");
            psdkVers = "4.5.1.0.0";
        }
    }

    public string GetPsdkVers() { return psdkVers; }
    #endregion


    #region Psdk event handlers

    /// <summary>
    /// Signals AppIsReady again on every resume from the SDK.
    /// </summary>
    private void PsdkResumeHandler(AppLifeCycleResumeState state)
    {
        Debug.Log("[TabTaleManager]Resuming PSDK. State: " + state);
        PSDKMgr.Instance.AppIsReady();
    }

    /// <summary>
    /// onSdkReady fires only on the first ready event; repeated ones are logged and ignored.
    /// </summary>
    private void PsdkReadyHandler()
    {
        if (isPsdkLoaded)
        {
            Debug.Log("[TabTaleManager]PSDK LOADED TWICE FOR SOME REASON! WHY?");
            return;
        }

        isPsdkLoaded = true;
        Debug.Log("[TabTaleManager]PSDK LOADED");

        if (onSdkReady != null)
        {
            onSdkReady();
        }
    }

    /// <summary>
    /// Forwards the SDK's configuration-loaded event to OnGldLoaded listeners.
    /// </summary>
    private void OnConfigLoaded()
    {
        Debug.Log("OnConfigLoaded");

        if (OnGldLoaded != null)
        {
            OnGldLoaded();
        }
    }

    private void OnConfigLoadedEvent()
    {
        Debug.Log("OnConfigLoadedEvent");
    }

    private void OnConfigReady()
    {
        Debug.Log("OnConfigReady");
        isGldDownloaded = true;
    }
    #endregion

    #region Unity Event Functions

    /// <summary>
    /// Unity reports the Android back button as Escape, so the PSDK gets the first chance to handle
    /// it through OnBackPressed.
    /// </summary>
    public void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.Escape)
            && PSDKMgr.Instance.OnBackPressed())
        {
            return;
        }

        
    }
    #endregion
}
