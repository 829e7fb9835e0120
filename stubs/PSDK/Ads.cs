// Stand-in for the publisher SDK's ad services (PSDK): a plain stand-in; rewarded and interstitial ads are ready, a shown ad closes a second later through the SDK's events, as watched unless a test says otherwise, banners keep their state.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkRewardedAds
    {
        bool Setup();
        bool IsAdReady();
        bool ShowAd();
    }

    public interface IPsdkLocationManagerService
    {
        bool Setup();
        void ReportLocation(string location);
        bool IsLocationReady(string location);
        long Show(string location);
    }

    public interface IPsdkBanners
    {
        bool Show();
        void Hide();
        bool IsActive();
    }

    public interface IPsdkNativeCampaign
    {
        void ShowLocation(string location, RectTransform rect, Camera camera);
        void HideLocation(string location);
    }

    public class PsdkRewardedAds : IPsdkRewardedAds
    {
        public bool isSetUp;
        public bool showing;
        public int shownCount;
        /// <summary>Seconds an ad stays on screen before it closes as watched.</summary>
        public float adSeconds = 1f;
        /// <summary>Whether the player watches a shown ad to the end (a test sets false: it closes unwatched).</summary>
        public bool watched = true;

        public bool Setup()
        {
            isSetUp = true;
            PsdkEventSystem.Later(() => { if (PsdkEventSystem.Instance.onRewardedAdIsReadyEvent != null) PsdkEventSystem.Instance.onRewardedAdIsReadyEvent(); });
            return true;
        }

        public bool IsAdReady() { return isSetUp && !showing; }

        public bool ShowAd()
        {
            if (!IsAdReady())
            {
                PsdkEventSystem.Later(() => { if (PsdkEventSystem.Instance.onRewardedAdIsNotReadyEvent != null) PsdkEventSystem.Instance.onRewardedAdIsNotReadyEvent(); });
                return false;
            }
            showing = true;
            shownCount++;
            Debug.Log("PSDK: showing a rewarded ad");
            PsdkEventSystem.Later(() =>
            {
                PsdkEventSystem ev = PsdkEventSystem.Instance;
                if (ev.pauseGameMusicEvent != null) ev.pauseGameMusicEvent(true);
                if (ev.onRewardedAdWillShowEvent != null) ev.onRewardedAdWillShowEvent();
            });
            bool result = watched;
            PsdkEventSystem.Later(() =>
            {
                showing = false;
                Debug.Log("PSDK: rewarded ad closed, " + (result ? "watched" : "not watched"));
                PsdkEventSystem ev = PsdkEventSystem.Instance;
                if (ev.pauseGameMusicEvent != null) ev.pauseGameMusicEvent(false);
                if (ev.onRewardedAdDidClosedWithResultEvent != null) ev.onRewardedAdDidClosedWithResultEvent(result);
                PsdkEventSystem.Later(() => { if (PsdkEventSystem.Instance.onRewardedAdIsReadyEvent != null) PsdkEventSystem.Instance.onRewardedAdIsReadyEvent(); });
            }, adSeconds);
            return true;
        }
    }

    /// <summary>Interstitials by location: every location is ready once set up; the session-start location is loaded by the SDK itself.</summary>
    public class PsdkLocationManager : IPsdkLocationManagerService
    {
        const long Attributes = 1L;
        public bool isSetUp;
        public List<string> preloaded = new List<string> { "sessionStart" };
        public List<string> reported = new List<string>();
        public List<string> shown = new List<string>();
        /// <summary>The location on screen, or null.</summary>
        public string showing;
        public float adSeconds = 1f;
        /// <summary>Seconds the SDK takes to load a location's ad (a download on a device).</summary>
        public float loadSeconds = 2f;

        public bool Setup()
        {
            isSetUp = true;
            foreach (string location in preloaded) Loaded(location);
            return true;
        }

        void Loaded(string location)
        {
            PsdkEventSystem.Later(() => { if (PsdkEventSystem.Instance.onLocationLoadedEvent != null) PsdkEventSystem.Instance.onLocationLoadedEvent(location, Attributes); }, loadSeconds);
        }

        public void ReportLocation(string location)
        {
            reported.Add(location);
            Debug.Log("PSDK: location " + location);
        }

        public bool IsLocationReady(string location) { return isSetUp && showing == null; }

        /// <summary>Shows the location's interstitial: nonzero when shown; it closes a second later and loads again.</summary>
        public long Show(string location)
        {
            if (!IsLocationReady(location))
            {
                string reason = isSetUp ? "an ad is on screen" : "location service not set up";
                PsdkEventSystem.Later(() => { if (PsdkEventSystem.Instance.onLocationFailedEvent != null) PsdkEventSystem.Instance.onLocationFailedEvent(location, reason); });
                return 0L;
            }
            showing = location;
            shown.Add(location);
            Debug.Log("PSDK: showing interstitial " + location);
            PsdkEventSystem.Later(() =>
            {
                PsdkEventSystem ev = PsdkEventSystem.Instance;
                if (ev.pauseGameMusicEvent != null) ev.pauseGameMusicEvent(true);
                if (ev.onShownEvent != null) ev.onShownEvent(location, Attributes);
            });
            PsdkEventSystem.Later(() =>
            {
                showing = null;
                Debug.Log("PSDK: interstitial " + location + " closed");
                PsdkEventSystem ev = PsdkEventSystem.Instance;
                if (ev.pauseGameMusicEvent != null) ev.pauseGameMusicEvent(false);
                if (ev.onClosedEvent != null) ev.onClosedEvent(location, Attributes);
                Loaded(location);
            }, adSeconds);
            return Attributes;
        }
    }

    /// <summary>Banners: active as the dashboard sets them (on), shown or hidden as the game asks.</summary>
    public class PsdkBanners : IPsdkBanners
    {
        public bool active = true;
        public bool shown;

        public bool Show()
        {
            if (!shown) Debug.Log("PSDK: banners shown");
            shown = true;
            return true;
        }

        public void Hide()
        {
            if (shown) Debug.Log("PSDK: banners hidden");
            shown = false;
        }

        public bool IsActive() { return active; }
    }

    public class PsdkNativeCampaign : IPsdkNativeCampaign
    {
        public List<string> shownLocations = new List<string>();

        public void ShowLocation(string location, RectTransform rect, Camera camera)
        {
            Debug.Log("PSDK: native campaign shown at " + location);
            if (!shownLocations.Contains(location)) shownLocations.Add(location);
        }

        public void HideLocation(string location)
        {
            Debug.Log("PSDK: native campaign hidden at " + location);
            shownLocations.Remove(location);
        }
    }
}
