// Stand-in for the publisher SDK's manager (PSDK): a plain stand-in that sets up its services, reports itself ready once the audience's age and the consent its form asks for are known, and hands out the services.
using UnityEngine;
using UnityEngine.StandIn;

namespace TabTale.Plugins.PSDK
{
    public class PSDKMgr
    {
        /// <summary>The SDK singleton; a plain field, so a test starts from a fresh SDK with `PSDKMgr.Instance = new PSDKMgr();`.</summary>
        public static PSDKMgr Instance = new PSDKMgr();

        public bool isSetUp;
        public bool isReady;
        public bool appIsReady;

        public PsdkAnalytics analytics = new PsdkAnalytics();
        public PsdkAppLifeCycleManager appLifeCycle = new PsdkAppLifeCycleManager();
        public PsdkAudience audience = new PsdkAudience();
        public PsdkBanners banners = new PsdkBanners();
        public PsdkBilling billing = new PsdkBilling();
        public PsdkConsent consent = new PsdkConsent();
        public PsdkCrashTool crashTool = new PsdkCrashTool();
        public PsdkLocationManager locationManager = new PsdkLocationManager();
        public PsdkNativeCampaign nativeCampaign = new PsdkNativeCampaign();
        public PsdkRateUs rateUs = new PsdkRateUs();
        public PsdkRewardedAds rewardedAds = new PsdkRewardedAds();

        /// <summary>Starts the SDK. On the next frame it reports the remote consent mode, its configuration and then that it is
        /// ready, if the age and the consent are known by then (ReadyWhenKnown).</summary>
        public bool Setup(string configJson, string language)
        {
            if (isSetUp) return true;
            isSetUp = true;
            Debug.Log("PSDK: setup");
            PsdkEventSystem.Later(() =>
            {
                ConsentFormType form = consent.GetConsentFormType();
                Debug.Log("PSDK: configured (consent form " + form + ")");
                PsdkEventSystem ev = PsdkEventSystem.Instance;
                if (ev.OnRemoteConsentModeReadyEvent != null) ev.OnRemoteConsentModeReadyEvent(form);
                if (ev.onConfigurationLoaded != null) ev.onConfigurationLoaded();
                if (ev.onConfigurationLoadedEvent != null) ev.onConfigurationLoadedEvent();
                if (ev.onConfigurationReady != null) ev.onConfigurationReady();
                ReadyWhenKnown();
            });
            return true;
        }

        /// <summary>Reports ready, once, when a birth year is known and, where a consent form applies, its consent is answered
        /// (both kept across runs); setting either calls it again on the next frame.</summary>
        internal void ReadyWhenKnown()
        {
            if (!isSetUp || isReady || audience.GetAge() < 0) return;
            if (consent.GetConsentFormType() != ConsentFormType.Unknown && consent.GetConsent() == ConsentType.Unknown) return;
            isReady = true;
            Debug.Log("PSDK: ready");
            if (PsdkEventSystem.Instance.onPsdkReady != null) PsdkEventSystem.Instance.onPsdkReady();
        }

        /// <summary>The game tells the SDK that it is ready (after setup and on each resume).</summary>
        public void AppIsReady()
        {
            appIsReady = true;
            Debug.Log("PSDK: app is ready");
        }

        /// <summary>The back key: the SDK takes it while one of its ads is on screen.</summary>
        public bool OnBackPressed()
        {
            return rewardedAds.showing || locationManager.showing != null;
        }

        public IPsdkAnalytics GetAnalyticsService() { return analytics; }
        public IPsdkAppLifeCycleManager GetAppLifecycleManager() { return appLifeCycle; }
        public IPsdkAudience GetAudience() { return audience; }
        public IPsdkBanners GetBannersService() { return banners; }
        public IPsdkBilling GetBilling() { return billing; }
        public IPsdkConsent GetConsentService() { return consent; }
        public IPsdkCrashTool GetCrashMonitoringToolService() { return crashTool; }
        public IPsdkLocationManagerService GetLocationManagerService() { return locationManager; }
        public IPsdkNativeCampaign GetNativeCampaign() { return nativeCampaign; }
        public IPsdkRateUs GetRateUs() { return rateUs; }
        public IPsdkRewardedAds GetRewardedAdsService() { return rewardedAds; }
    }
}
