/*
 * Handles the exit and rating prompt. OnQuitExit sets the static isInExitRequest flag and shows
 * the "Gift" UI element. Bad and Good log a negative or positive rating event through AppsFlyer,
 * Firebase Analytics and FB, each with the saved current level index. Bad then clears the flag and
 * calls RateUsManager.SendEmail, while Good opens the rating URL.
 */
using UnityEngine;
using DoozyUI;
using TalroDor.VSRATE;
using Firebase.Analytics;
using Facebook.Unity;

public class ExitManager : MonoBehaviour
{
    public static bool isInExitRequest = false;
    private const int timesPlayedAskRate = 2;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnQuitExit()
    {
        isInExitRequest = true;
        UIManager.ShowUiElementAndHideAllTheOthers("Gift", "Main", false, false);
    }

    public void Bad()
    {
        isInExitRequest = false;
        AppsFlyer.trackEvent("tpx:rating", "negative");
        // The level parameter falls back to 1 when CurrentLevelIndex has never been saved.
        FirebaseAnalytics.LogEvent("tpx_rating_negative", "level", PlayerPrefs.GetInt("CurrentLevelIndex", 1));
        if (FB.IsInitialized)
		{
			FB.LogAppEvent("tpx_rating_negative", PlayerPrefs.GetInt("CurrentLevelIndex", 1));
		}
        RateUsManager.SendEmail();

    }

    public void Good()
    {
        AppsFlyer.trackEvent("tpx:rating", "positive");
        FirebaseAnalytics.LogEvent("tpx_rating_positive", "level", PlayerPrefs.GetInt("CurrentLevelIndex", 1));
        if (FB.IsInitialized)
		{
			FB.LogAppEvent("tpx_rating_positive", PlayerPrefs.GetInt("CurrentLevelIndex", 1));
		}
        RateUsManager.OpenRateUsURL();
        
    }



}
