// Stand-in for the online services (Firebase Analytics, Facebook SDK, AppsFlyer, Google Play Games,
// Tappx ads): a plain stand-in with only the members the game calls. Each call prints one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string name;
        readonly string value;

        public Parameter(string parameterName, long parameterValue)
            : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture)) { }

        public Parameter(string parameterName, double parameterValue)
            : this(parameterName, parameterValue.ToString(CultureInfo.InvariantCulture)) { }

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString() => name + "=" + value;
    }

    public static class FirebaseAnalytics
    {
        public const string EventLevelStart = "level_start";
        public const string EventLevelEnd = "level_end";
        public const string EventLevelUp = "level_up";
        public const string ParameterLevel = "level";

        public static void LogEvent(string name) => Console.WriteLine("[analytics] " + name);

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Console.WriteLine("[analytics] " + name + string.Concat(parameters.Select(p => " " + p)));

        public static void LogEvent(string name, string parameterName, long parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, double parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void SetUserProperty(string name, string property) =>
            Console.WriteLine("[analytics] user_property " + name + "=" + property);
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Stays false: the game never calls FB.Init.</summary>
        public static bool IsInitialized => false;

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string line = "[facebook] " + logEvent;
            if (valueToSum.HasValue)
            {
                line += " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
            }
            if (parameters != null)
            {
                line += string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value));
            }
            Console.WriteLine(line);
        }
    }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Console.WriteLine("[appsflyer] setAppsFlyerKey " + key);

    public static void setAppID(string appID) => Console.WriteLine("[appsflyer] setAppID " + appID);

    public static void init(string devKey, string callbackObject = null) =>
        Console.WriteLine("[appsflyer] init " + devKey + (callbackObject != null ? " " + callbackObject : string.Empty));

    public static void trackEvent(string eventName, string eventValue) =>
        Console.WriteLine("[appsflyer] trackEvent " + eventName + " " + eventValue);

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = eventValues != null ? string.Concat(eventValues.Select(p => " " + p.Key + "=" + p.Value)) : string.Empty;
        Console.WriteLine("[appsflyer] trackRichEvent " + eventName + values);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("[playgames] activate");
            return Instance;
        }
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

    /// <summary>Whether a banner is on screen now (for tests).</summary>
    public bool bannerShown;

    void Awake() => instance = this;

    public void show(TappxSDK.TappxSettings.POSITION_BANNER position, bool mrec = false)
    {
        bannerShown = true;
        Console.WriteLine("[ad] banner " + position + " shown" + (mrec ? " mrec" : string.Empty));
    }

    public void hide()
    {
        bannerShown = false;
        Console.WriteLine("[ad] banner hidden");
    }
}
