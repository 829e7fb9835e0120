// Stand-in for the publisher SDK's analytics, engagement, rate-us, crash tool and app life cycle services and its AppsFlyer interface (PSDK): a plain stand-in that prints a short line and keeps what it is given.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace TabTale.Plugins.PSDK
{
    public interface IPsdkAnalytics
    {
        void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed);
        void EndLogEvent(string eventName, IDictionary<string, object> eventParams);
        bool RequestEngagement(string decisionPoint, IDictionary<string, object> parameters);
    }

    public interface IPsdkRateUs
    {
        bool LargeSatisfactionPointReached();
        void Show(bool fromSettings);
        void NeverShow();
    }

    public interface IPsdkCrashTool
    {
        void AddBreadCrumb(string breadCrumb);
    }

    public interface IPsdkAppLifeCycleManager
    {
        void SetConfigParams(long first, long second, long third);
    }

    public interface IPsdkAppsFlyer
    {
        void ReportPurchase(string price, string currency);
        IPsdkAppsFlyer GetImplementation();
        void psdkStartedEvent();
    }

    public class PsdkLoggedEvent
    {
        public long targets;
        public string name;
        public IDictionary<string, object> parameters;
        public bool timed;
        public bool ended;
    }

    public class PsdkAnalytics : IPsdkAnalytics
    {
        public List<PsdkLoggedEvent> events = new List<PsdkLoggedEvent>();
        public List<KeyValuePair<string, IDictionary<string, object>>> engagements = new List<KeyValuePair<string, IDictionary<string, object>>>();
        /// <summary>The SDK's decision-point server, answered from the web root as the engine's web requests are.</summary>
        const string EngageUrl = "https://psdk.example/";

        public void LogEvent(long targets, string eventName, IDictionary<string, object> eventParams, bool timed)
        {
            Debug.Log("PSDK analytics: " + eventName + (timed ? " (timed)" : ""));
            events.Add(new PsdkLoggedEvent { targets = targets, name = eventName, parameters = eventParams, timed = timed });
        }

        public void EndLogEvent(string eventName, IDictionary<string, object> eventParams)
        {
            Debug.Log("PSDK analytics: end " + eventName);
            events.Add(new PsdkLoggedEvent { name = eventName, parameters = eventParams, ended = true });
        }

        /// <summary>Answers on the next frame with the request's parameters under "parameters"; they name a config
        /// ("gldVersion") only when the setting PSDK_ENGAGEMENT_GLD gives one. Offline (the web root does not answer the
        /// SDK's server, EngageUrl) no answer comes.</summary>
        public bool RequestEngagement(string decisionPoint, IDictionary<string, object> parameters)
        {
            Debug.Log("PSDK engagement: " + decisionPoint);
            engagements.Add(new KeyValuePair<string, IDictionary<string, object>>(decisionPoint, parameters));
            if (WebFetch.Get(EngageUrl).error != null) return true;
            Dictionary<string, object> answer = new Dictionary<string, object>();
            if (parameters != null) foreach (KeyValuePair<string, object> p in parameters) answer[p.Key] = p.Value;
            string gld = Environment.GetEnvironmentVariable("PSDK_ENGAGEMENT_GLD");
            if (!string.IsNullOrEmpty(gld)) answer["gldVersion"] = gld;
            Dictionary<string, object> reply = new Dictionary<string, object> { { "parameters", answer } };
            PsdkEventSystem.Later(() =>
            {
                if (PsdkEventSystem.Instance.OnRequestEngagementCompleteEvent != null)
                    PsdkEventSystem.Instance.OnRequestEngagementCompleteEvent(decisionPoint, reply);
            });
            return true;
        }
    }

    public class PsdkRateUs : IPsdkRateUs
    {
        public bool neverShow;
        public int shownCount;

        public bool LargeSatisfactionPointReached() { return !neverShow; }

        public void Show(bool fromSettings)
        {
            shownCount++;
            Debug.Log("PSDK: rate us shown");
        }

        public void NeverShow()
        {
            neverShow = true;
            Debug.Log("PSDK: rate us never shown again");
        }
    }

    public class PsdkCrashTool : IPsdkCrashTool
    {
        public List<string> breadCrumbs = new List<string>();

        public void AddBreadCrumb(string breadCrumb)
        {
            Debug.Log("PSDK crash tool: " + breadCrumb);
            breadCrumbs.Add(breadCrumb);
        }
    }

    public class PsdkAppLifeCycleManager : IPsdkAppLifeCycleManager
    {
        public long[] configParams;

        public void SetConfigParams(long first, long second, long third)
        {
            Debug.Log("PSDK app life cycle: " + first + ", " + second + ", " + third);
            configParams = new[] { first, second, third };
        }
    }
}
