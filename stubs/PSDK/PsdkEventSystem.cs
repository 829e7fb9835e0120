// Stand-in for the publisher SDK's event system (PSDK): a plain stand-in, a kept-alive MonoBehaviour whose delegates the services raise on later frames and which reports the app's resume.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace TabTale.Plugins.PSDK
{
    public enum AppLifeCycleResumeState { Resume }

    public class PsdkEventSystem : MonoBehaviour
    {
        static PsdkEventSystem instance;

        /// <summary>Created on first use on an object kept across scenes; made anew after the engine is reset.</summary>
        public static PsdkEventSystem Instance
        {
            get
            {
                if (!instance || !instance.gameObject)
                {
                    GameObject go = new GameObject("PsdkEventSystem");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<PsdkEventSystem>();
                }
                return instance;
            }
        }

        public Action onPsdkReady;
        public Action<ConsentFormType> OnRemoteConsentModeReadyEvent;
        public Action onConfigurationLoaded;
        public Action onConfigurationLoadedEvent;
        public Action onConfigurationReady;
        public Action<AppLifeCycleResumeState> onResumeEvent;
        public Action<string, Dictionary<string, object>> OnRequestEngagementCompleteEvent;

        public Action onRewardedAdIsReadyEvent;
        public Action onRewardedAdIsNotReadyEvent;
        public Action onRewardedAdWillShowEvent;
        public Action<bool> onRewardedAdDidClosedWithResultEvent;

        public Action<string, long> onLocationLoadedEvent;
        public Action<string, string> onLocationFailedEvent;
        public Action<string, long> onShownEvent;
        public Action<string, long> onClosedEvent;

        public Action<bool> pauseGameMusicEvent;
        public Action<bool> onBlockTouches;
        public Action<AudioClip> onPlaySoundEvent;

        public Action<BillerErrors> onBillingInit;
        public Action<PurchaseIAPResult> onBillingPurchased;
        public Action<bool> onBillingPurchaseRestored;
        public Action<string, string, string, bool> onValidPurchaseResponseEvent;

        void OnApplicationPause(bool paused)
        {
            if (paused) return;
            Debug.Log("PSDK: resume");
            if (onResumeEvent != null) onResumeEvent(AppLifeCycleResumeState.Resume);
        }

        /// <summary>Runs an SDK answer on a later frame; an exception in the game's handler is logged, as the engine does.</summary>
        internal static void Later(Action action, float seconds = 0f)
        {
            Engine.Later(() =>
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }, seconds);
        }
    }
}
