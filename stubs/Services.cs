// Stand-in for the online services (Firebase Analytics, Facebook SDK, AppsFlyer, Google Play Games,
// Tappx ads): a plain stand-in with only the members the game calls. Each call prints one line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string text;

        public Parameter(string parameterName, long parameterValue) { text = parameterName + "=" + parameterValue; }

        public override string ToString() { return text; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelUp = "level_up";
        public const string ParameterLevel = "level";

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("[analytics] " + string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.ToString()))));
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void SetUserProperty(string name, string property)
        {
            Console.WriteLine("[analytics] user_property " + name + "=" + property);
        }
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Stays false: the game never calls FB.Init.</summary>
        public static bool IsInitialized { get { return false; } }

        public static void LogAppEvent(string logEvent, float? valueToSum = null)
        {
            Console.WriteLine("[facebook] " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : ""));
        }
    }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { Console.WriteLine("[appsflyer] setAppsFlyerKey " + key); }
    public static void setAppID(string appID) { Console.WriteLine("[appsflyer] setAppID " + appID); }
    public static void init(string devKey, string callbackObject) { Console.WriteLine("[appsflyer] init " + devKey + " " + callbackObject); }
    public static void trackEvent(string eventName, string eventValue) { Console.WriteLine("[appsflyer] trackEvent " + eventName + " " + eventValue); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Console.WriteLine("[appsflyer] trackRichEvent " + eventName + string.Concat(eventValues.Select(p => " " + p.Key + "=" + p.Value)));
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }

        public static void Activate() { Console.WriteLine("[playgames] activate"); }
    }
}

namespace TappxSDK
{
    public class TappxSettings
    {
        public enum POSITION_BANNER { TOP, BOTTOM }
    }
}

public class TappxManagerUnity : MonoBehaviour
{
    public static TappxManagerUnity instance;
    public bool bannerShown;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// In this stub the position is only printed and mrec is ignored; no ad is loaded or drawn, and
    /// only bannerShown changes.
    /// </summary>
    public void show(TappxSDK.TappxSettings.POSITION_BANNER position, bool mrec = false)
    {
        bannerShown = true;
        Console.WriteLine("[ad] banner " + position + " shown");
    }

    public void hide()
    {
        bannerShown = false;
        Console.WriteLine("[ad] banner hidden");
    }
}
