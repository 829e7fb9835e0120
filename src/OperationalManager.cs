/*
 * Central logging and start-up sequencing for the game's services. Log filters each message by
 * both the manager's own logMode and a per-caller OpsDebugOptions, then prints it as bold colored
 * rich text. Init runs once and waits for the TabTale SDK to be ready. It then initializes
 * analytics, ads, billing, the user profile and remote config in that order, and OnInitComplete
 * and initReady signal when the config has loaded. Consent and COPPA calls pass straight to the
 * SDK.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class OperationalManager : UnitySingleton<OperationalManager>
{
    #region public functionality:

    /**
     * Prints a debug log if mode is set to verbose
     * e.g. OperationalManager.Log("This is a debug message");
     **/
    public static void Log(string log, bool isCritical = false, OpsDebugOptions options = null)
    {
        // Without options the message uses verbose mode and a fixed purple color, so only the
        // manager's logMode can suppress it.
        if(options == null)
        {
            options = new OpsDebugOptions()
            {
                logMode = LogModeType.Verbose,
                logColor = new Color(0.564f, 0.172f, 0.768f)
            };
        }

        // Needs the singleton Instance. Off on either side silences everything; for example, a
        // Verbose manager with Critical options drops a message whose isCritical is false.
        if(Instance.logMode == LogModeType.Off || options.logMode == LogModeType.Off)
            return;
        // Manager or options in Critical mode keep only messages flagged isCritical.
        if((Instance.logMode == LogModeType.Critical || options.logMode == LogModeType.Critical) && !isCritical)
            return;

        // ToHtmlStringRGBA gives an RRGGBBAA hex string, which the console's rich-text color tag
        // accepts.
        string color = "<color=#" + ColorUtility.ToHtmlStringRGBA(options.logColor) + ">";

        Debug.Log("<b><size=13>" + color + log + "</color></size></b>");
    }
    #endregion

    public bool isDebug;
    [Header("ConsoleLogs")]
    public LogModeType logMode;
    [Header("Version")]
    public string buildVersion = "1.0.0";

    [HideInInspector]
    public bool initReady = false;

    [HideInInspector]
    private bool isInitDone = false;

    [HideInInspector]
    public bool isCoppaSet = false;

    public Action OnInitComplete;

    private AdsManager adsManager;
    private AnalyticsManager analyticsManager;
    private FPSCounter fpsCounter;

    protected override void OnCreation()
    {
        
    }

    public void Init()
    {
        // Repeat calls do nothing once the first has run.
        if(isInitDone)
            return;

        isInitDone = true;

        Anl.LogEventForLoadingScreen("finishedSplash");
        Log("Initializing opsMgr with TABTALE_ON");

        // Subscribing before Initialize means the ready event cannot fire unheard; if the SDK is
        // already loaded, completion runs directly.
        if(!TabTaleManager.Instance.IsPsdkLoaded)
        {
            TabTaleManager.Instance.onSdkReady += HandleInitComplete;
            TabTaleManager.Instance.Initialize();
        }
        else
        {
            TabTaleManager.Instance.Initialize();
            HandleInitComplete();
        }
        Input.multiTouchEnabled = false;
    }

    private void HandleInitComplete()
    {
        Log("HandleInitComplete for tabtale");

        // Unsubscribing stops a later ready event from running the whole sequence again.
        TabTaleManager.Instance.onSdkReady -= HandleInitComplete;
        IAnalytics analytics = TabTaleManager.Instance;
        AnalyticsManager.Instance.Init(analytics);

        IAds ads = TabTaleManager.Instance;
        AdsManager.Instance.Init(ads);

        BillingManager.Instance.Init();
        UserProfileManager.Instance.Init();

        Log("Initing RemoteDataLoader");
        // OnInitComplete fires before initReady is set, so its handlers still read initReady as
        // false.
        RemoteDataLoader.Instance.Init(() =>
        {
            if(OnInitComplete != null)
                OnInitComplete();
            initReady = true;
            Log("Init RemoteDataLoader finished");
        });

        fpsCounter = GetComponent<FPSCounter>();

        // The FPS counter stays on only when isDebug is set.
        if(!isDebug)
        {
            fpsCounter.enabled = false;
        }

    }

    public void HandleCoppaSet(int age)
    {
        isCoppaSet = true;
        TabTaleManager.Instance.SetCoppa(age);
    }

    public void SetConsent(TabTale.Plugins.PSDK.ConsentType consent)
    {
        TabTale.Plugins.PSDK.PSDKMgr.Instance.GetConsentService().SetConsent(consent);
    }

    public TabTale.Plugins.PSDK.ConsentType GetConsent()
    {
        return TabTale.Plugins.PSDK.PSDKMgr.Instance.GetConsentService().GetConsent();

    }
    public void ForgetUser()
    {
        TabTale.Plugins.PSDK.PSDKMgr.Instance.GetConsentService().ForgetUser();
    }
}
