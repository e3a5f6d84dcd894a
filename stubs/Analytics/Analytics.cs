// Stand-in for the analytics SDKs (Facebook SDK FB, GameAnalytics, AppsFlyer): plain, logging what they are asked.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>
        /// Takes no arguments and only logs, whereas the real FB.Init accepts callbacks and
        /// finishes initializing the SDK asynchronously.
        /// </summary>
        public static void Init()
        {
            Debug.Log("FB.Init");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var text = "FB.LogAppEvent " + logEvent;
            if (valueToSum != null)
            {
                text += " value=" + valueToSum;
            }
            if (parameters != null)
            {
                foreach (var p in parameters)
                {
                    text += " " + p.Key + "=" + p.Value;
                }
            }
            Debug.Log(text);
        }
    }
}

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Only Start and Complete exist here; the real GAProgressionStatus also has Undefined and
    /// Fail.
    /// </summary>
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2
    }

    public enum GAErrorSeverity
    {
        Error = 4
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            UnityEngine.Debug.Log("GameAnalytics.Initialize");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01)
        {
            UnityEngine.Debug.Log("GameAnalytics.NewProgressionEvent " + status + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
        {
            UnityEngine.Debug.Log("GameAnalytics.NewProgressionEvent " + status + " " + progression01 + " score=" + score);
        }

        public static void NewDesignEvent(string eventName)
        {
            UnityEngine.Debug.Log("GameAnalytics.NewDesignEvent " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            UnityEngine.Debug.Log("GameAnalytics.NewDesignEvent " + eventName + " value=" + eventValue);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            UnityEngine.Debug.Log("GameAnalytics.NewErrorEvent " + severity + " " + message);
        }
    }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer.setAppsFlyerKey " + key);
    }

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer.setAppID " + appId);
    }

    public static void init(string devKey, string callbackObject)
    {
        Debug.Log("AppsFlyer.init " + devKey + " " + callbackObject);
    }
}
