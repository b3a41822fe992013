/*
 * Drives the failed-level screen. Enabling it resets the shared timer and flags, logs an ad
 * request, and hides the picture and caption. Tapping the ad shows a bottom banner, logs a
 * level-end event and runs EndSequence. EndSequence shows the first caption and waits until
 * Update's timer passes three seconds. It then shows one of the first two captions for three
 * seconds and the last caption for three more. Finally it hides the banner and returns to the
 * Playing screen flagged as a restart after death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Menu_End : MonoBehaviour
{
    public TextMeshProUGUI textSequence;

    /// <summary>
    /// Set by Update once the timer exceeds three seconds; EndSequence waits on it before moving
    /// past the first caption.
    /// </summary>
    public static bool loadedBanner = false;

    public static bool errorBanner;

    public Menu_Levels menuLevels;

    public Image picture;
    public Sprite[] sprites;

    string[] stringSequence = new string[5] { "Collecting the ball", "Drying the ball", "Ready", "Steady", "Go" };

    public static float timeExcededToShowAd = 0;

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {

        timeExcededToShowAd = 0;
        loadedBanner = false;

        errorBanner = false;

        AppsFlyer.trackEvent("MonetizationAds:Request", "FailedScreen");
        Firebase.Analytics.FirebaseAnalytics.LogEvent("tpx_Monetization_Ads_Request");
        if (Facebook.Unity.FB.IsInitialized) Facebook.Unity.FB.LogAppEvent("tpx_Monetization_Ads_Request");

        picture.enabled = false;
        textSequence.enabled = false;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer counts only while this screen is active. Each time it exceeds 3 s, it restarts
        // from zero and marks the banner as loaded.
        timeExcededToShowAd += Time.deltaTime;
        if (timeExcededToShowAd > 3)
        {
            timeExcededToShowAd = 0;
            loadedBanner = true;
        }

    }

    public void OnClickAd()
    {
        ShowRewardedVideo();
    }

    void ShowRewardedVideo()
    {


        TappxManagerUnity.instance.show(TappxSDK.TappxSettings.POSITION_BANNER.BOTTOM, true);

        SendEventFailProgression();
        StartCoroutine(EndSequence());
    }

    public System.Collections.IEnumerator EndSequence()
    {
        yield return 0;
        picture.enabled = true;
        textSequence.enabled = true;

        picture.sprite = sprites[0];
        picture.SetNativeSize();
        textSequence.text = I2.Loc.LocalizationManager.GetTermTranslation(stringSequence[0]);

        while (!loadedBanner)
        {
            yield return 0;
        }

        // From -10, Update needs about 13 more seconds before it exceeds 3 again.
        timeExcededToShowAd = -10;

        // Integer Random.Range excludes the upper bound, so this picks index 0 or 1.
        int randomText = Random.Range(0, 2);
        picture.sprite = sprites[randomText];
        picture.SetNativeSize();
        textSequence.text = I2.Loc.LocalizationManager.GetTermTranslation(stringSequence[randomText]);
        // Realtime waits ignore Time.timeScale.
        yield return new WaitForSecondsRealtime(3f);

        // Index 4 needs at least five sprites to go with the five captions.
        picture.sprite = sprites[4];
        picture.SetNativeSize();
        textSequence.text = I2.Loc.LocalizationManager.GetTermTranslation(stringSequence[4]);

        yield return new WaitForSecondsRealtime(3f);
        if (TappxManagerUnity.instance) TappxManagerUnity.instance.hide();

        // Makes Menu_Playing's OnEnable run the after-death reset.
        Menu_InitWaitForPlay.justDied = true;
        DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Playing", "Main", false, false);
    }


    void SendEventFailProgression()
    {

        // CurrentLevelIndex is 1-based, so index 1 reads the first entry. The name needs at least
        // two digit runs: World2Level5 gives world 2, stage 5, and the event name
        // World_2Stage_5Level_Progress.
        int currIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);
        string l = menuLevels.arrayLevels[currIndex - 1];
        System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(l, "[0-9]+");
        int world = int.Parse(mc[0].Value);
        int stage = int.Parse(mc[1].Value);

        Debug.Log("Logging a level end event.");

        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            Firebase.Analytics.FirebaseAnalytics.EventLevelEnd,
            new Firebase.Analytics.Parameter[] {
    new Firebase.Analytics.Parameter(
        Firebase.Analytics.FirebaseAnalytics.ParameterLevel,
        currIndex)}
    );


        if (Facebook.Unity.FB.IsInitialized) Facebook.Unity.FB.LogAppEvent("World_" + world + "Stage_" + stage + "Level_Progress");

    }
}
