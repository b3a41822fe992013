/*
 * Drives the level-won screen. Each OnEnable blanks the screen, starts the SequenceWin animation,
 * and saves the best score. It also sends completion analytics, fills the level labels and checks
 * achievements, full clearance and the highest level. Win counters and a one-time rating prompt
 * run there too. SequenceWin pops the panel in, counts the level score and the time points up with
 * sounds, shows their sum, then sets hasFinished. OnTap either skips to the end through
 * fastForward, which Update applies, or, once finished, switches the UI back to Playing and sends
 * Continue to gameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;
using DoozyUI;
using TalroDor.VSRATE;
using System.Linq;
using UnityEngine.UI;
using System;
using I2.Loc;
using System.Text.RegularExpressions;
using Firebase;
using Firebase.Analytics;
using Facebook.Unity;
using TappxSDK;

public class Menu_Win : MonoBehaviour
{

    /// <summary>
    /// A separate source, so the clap plays alongside the last sound on audioSource at the end of
    /// SequenceWin.
    /// </summary>
    public   AudioSource audioSourceClap           ;
    public	 GameObject allClearedText    ;
    public GameManager gameManager       ;
    public GameObject panel;
    public GameObject levelScoreWon;
    public GameObject gemsWon;
    public GameObject scoreWon;
    public AudioClip counterSound;

    public AudioClip tachanSound;

    public Menu_Levels menuLevels;

    AudioSource audioSource;
    
    /// <summary>
    /// Set by an early tap. Update then stops the sequence and reapplies the final values every
    /// frame until the next OnEnable clears it.
    /// </summary>
    bool fastForward = false;
    /// <summary>
    /// Decides whether OnTap skips the sequence or continues to the next level.
    /// </summary>
    bool hasFinished = false;

    /// <summary>
    /// Handle to the running SequenceWin, needed by StopCoroutine in Update and OnDisable.
    /// </summary>
    Coroutine co;
    public TextMeshProUGUI levelLabel;

    public TextMeshProUGUI worldLabel;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        // audioSource is fetched in Start even though the first OnEnable runs earlier. SequenceWin
        // touches it only after 3 s of waits.
        audioSource = GetComponent<AudioSource>();
        
        yield return new WaitForSeconds(.1f);
    }

    // Update is called once per frame
    void Update()
    {

        if (fastForward == true)
        {
            StopCoroutine(co);
            // Forces full size, wherever SequenceWin had reached with its zero scales and tweens.
            levelScoreWon.transform.localScale = Vector3.one;
            gemsWon.transform.localScale = Vector3.one;
            scoreWon.transform.localScale = Vector3.one;

            // A tap in the first second stops the sequence before it shows the panel.
            if (!panel.activeSelf)
            {
                panel.SetActive(true);
                panel.transform.localScale = Vector3.one;
            }

            scoreWon.SetActive(true);

            // Uses the same keys and sum as ManageScore and SequenceWin, so a skipped screen shows
            // the same total at once.
            int currentLevelScoreToWin = PlayerPrefs.GetInt("CurrentLevelScoreToWin", 0);
            int currentTime = PlayerPrefs.GetInt("PointsConvertedFromTime", 0);

            levelScoreWon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty + currentLevelScoreToWin;

            gemsWon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty + currentTime;

            int sumScored = currentTime + currentLevelScoreToWin;
            scoreWon.GetComponent<TextMeshProUGUI>().text = string.Empty + sumScored;

            hasFinished = true;
        }
    }
    void OnEnable()        
    {
        // Clears the counters so the previous win's numbers do not show before the count-up.
        levelScoreWon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
        gemsWon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty;
        if (TappxManagerUnity.instance)
            TappxManagerUnity.instance.show(TappxSettings.POSITION_BANNER.BOTTOM);

        fastForward = false;
        // Stays hidden until SequenceWin's first one-second wait ends or a tap fast-forwards.
        panel.SetActive(false);
        scoreWon.SetActive(false);
        // StartCoroutine runs SequenceWin up to its first wait right here, zeroing the scales
        // before the steps below run.
        co = StartCoroutine(SequenceWin());
        ManageScore();

        SendEventCompleteProgression();

        CheckUnlockAchievements();
        CheckGameCleared();
        CheckHighestLevel();

        // track user wins
        PlayerPrefs.SetInt("tpx_user_total_wins", PlayerPrefs.GetInt("tpx_user_total_wins", 0)+1);
        // Reads back the count just written, so 4 earlier wins are reported as "5".
        FirebaseAnalytics.SetUserProperty("tpx_user_total_wins", PlayerPrefs.GetInt("tpx_user_total_wins").ToString());
        // track user cleared level x times
        int currentLevelIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);
        // Per-level clear counters are kept only for indices 1 to 3; index 2, for example, uses
        // key tpx_user_level_2_cleared.
        if(currentLevelIndex > 0 && currentLevelIndex < 4)
        {
            string param = "tpx_user_level_"+ currentLevelIndex +"_cleared";
            PlayerPrefs.SetInt(param, PlayerPrefs.GetInt(param, 0)+1);
            FirebaseAnalytics.SetUserProperty(param, PlayerPrefs.GetInt(param).ToString());
        }        

        // Monetization
        AppsFlyer.trackEvent("MonetizationAds_Win:Request", "FailedScreen");
		FirebaseAnalytics.LogEvent("tpx_Monetization_Ads_Request_Win");
		if (FB.IsInitialized)
		{
			FB.LogAppEvent("tpx_Monetization_Ads_Request_Win");
		}

        // rate us
        // The rating dialog shows once, on clearing level index 7. The HasKey flag is saved right
        // away so it is never asked again.
        if(currentLevelIndex == 7 && PlayerPrefs.HasKey("AlreadyAskedLiked") == false)
        {
            // Save writes the prefs at once, so the flag persists even if the app closes while the
            // dialog is open.
            PlayerPrefs.SetInt("AlreadyAskedLiked", 1);
            PlayerPrefs.Save();
            FirebaseAnalytics.LogEvent("tpx_rating_dialog_show", "level", currentLevelIndex);
            if (FB.IsInitialized)
            {
                FB.LogAppEvent("tpx_rating_dialog_show", currentLevelIndex);
            }
            RateUsManager.ShowRateUs(true);
        }
    }

    /// <summary>
    /// The HasKey test short-circuits the &amp;&amp;. Once the flag exists, CheckAllLevelsCleared
    /// no longer runs here, so LevelNumberCleared is no longer updated from this path.
    /// </summary>
    void CheckGameCleared()
    {

        if (PlayerPrefs.HasKey("CheckAllLevelsCleared") == false && CheckAllLevelsCleared() ==true )
        {
            PlayerPrefs.SetInt("CheckAllLevelsCleared", 1);

            allClearedText.SetActive(true);
            AppsFlyer.trackEvent("tpx_level_all_cleared", "1");
            FirebaseAnalytics.LogEvent("tpx_level_all_cleared");
            if (FB.IsInitialized)
            {
                FB.LogAppEvent("tpx_level_all_cleared");
            }
            FirebaseAnalytics.SetUserProperty("tpx_user_game_cleared", "yes");
        }
        else
        {
            // Hidden on every other win, because this class sets it active only in the branch
            // above.
            allClearedText.SetActive(false);
        }

    }

    /// <summary>
    /// Reports the 1-based position of the last entry whose state is 2, not a count. With entries
    /// 1, 2 and 4 marked 2 it reports 4. The level just won counts only if it was marked earlier.
    /// </summary>
    void CheckHighestLevel()
    {
        int maxLevelIndexCleared = 0;
        int tempIndex = 1;
        foreach (var item in menuLevels.arrayLevels)
        {
            int result = PlayerPrefs.GetInt(item);

            if (result == 2)
            {
                maxLevelIndexCleared = tempIndex;
            }

            tempIndex ++;

        }

        FirebaseAnalytics.SetUserProperty("tpx_user_higher_level",  maxLevelIndexCleared.ToString());

    }


   
    /// <summary>
    /// Stopping the handle means the next OnEnable starts a fresh sequence; the banner shown in
    /// OnEnable is hidden here.
    /// </summary>
    void OnDisable()
    {
        if (TappxManagerUnity.instance)
            TappxManagerUnity.instance.hide();
        StopCoroutine(co);
    }

    /// <summary>
    /// Keeps the best total per level under World{w}Level{l}Score and replaces it only when the new
    /// sum is higher. With 50 saved, a level score of 30 plus 25 time points gives 55, which is
    /// saved and followed by the leaderboard and property updates.
    /// </summary>
    void ManageScore()
    {
        int worldInd;
        int levelInd;
        gameManager.GetWorldAndLevel(out worldInd, out levelInd);

        int alreadySavedScoreOfThatLevel = PlayerPrefs.GetInt("World" + worldInd + "Level" + levelInd + "Score", 0);

        int currentLevelScoreToWin = PlayerPrefs.GetInt("CurrentLevelScoreToWin", 0);
        int currentTime = PlayerPrefs.GetInt("PointsConvertedFromTime", 0);

        int sumScored = currentTime + currentLevelScoreToWin;

        //SAve Score if it is bigger
        if (sumScored > alreadySavedScoreOfThatLevel)
        {
            PlayerPrefs.SetInt("World" + worldInd + "Level" + levelInd + "Score", sumScored);

            int allScore = 0;

            foreach (var item in menuLevels.arrayLevels)
            {
                // Sums the entry + "Score" keys. These match the key written above only when an
                // entry reads exactly World{w}Level{l}, and missing keys add 0.
                int result = PlayerPrefs.GetInt(item + "Score", 0);

                allScore += result;
            }

            Social.ReportScore(allScore, "YOUR_LEADERBOARD_ID", delegate (bool success) {

            });

            FirebaseAnalytics.SetUserProperty("user_properties:tpx_user_score", allScore.ToString());
        }

    }

    /*
    Checks if all Levels were cleared
    */
    bool CheckAllLevelsCleared()
    {
        // Counts a level as cleared when its state is 2 (passed), or when it is the current level,
        // which is being won and is marked passed only on Continue.
        int successCounter = 0;
        // CurrentLevelIndex is 1-based, hence the - 1.
        string currentLevel = menuLevels.arrayLevels[PlayerPrefs.GetInt("CurrentLevelIndex", 1) - 1];

        foreach (var item in menuLevels.arrayLevels)
        {
            int result = PlayerPrefs.GetInt(item);
            
            if (result == 2 || item == currentLevel)
            successCounter++;
        }
        
        // The saved count includes the level being won.
        PlayerPrefs.SetInt("LevelNumberCleared", successCounter);

        // For example, 19 of 20 entries marked 2 plus the current one gives 20, which returns
        // true.
        if (successCounter == menuLevels.arrayLevels.Length)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// At level indices 7, 10, 13, 16 and 19 it sets a BallState flag and reports the matching
    /// achievement at 100 percent. Any other index changes nothing.
    /// </summary>
    void CheckUnlockAchievements()
    {
        string levelValue;

        int CurrentLevelIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);
        {

            levelValue = menuLevels.arrayLevels[CurrentLevelIndex - 1];

            MatchCollection tempMatch = Regex.Matches(levelValue, "[0-9]+");

            if (CurrentLevelIndex == 7)
            {
                PlayerPrefs.SetInt("BallState2", 1);

                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_2", 100, delegate (bool success) {

                });
            }
            else if (CurrentLevelIndex == 10)
            {
                PlayerPrefs.SetInt("BallState3", 1);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_3", 100, delegate (bool success) {

                });
            }
            else if (CurrentLevelIndex == 13)
            {
                PlayerPrefs.SetInt("BallState4", 1);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_4", 100, delegate (bool success) {

                });
            }
            else if (CurrentLevelIndex == 16)
            {
                PlayerPrefs.SetInt("BallState5", 1);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5", 100, delegate (bool success) {

                });
            }
            else if (CurrentLevelIndex == 19)
            {
                PlayerPrefs.SetInt("BallState6", 1);
                Social.ReportProgress("YOUR_ACHIEVEMENT_ID_6", 100, delegate (bool success) {

                });
            }
        }
    }

    /// <summary>
    /// Logs the clear with the 1-based index, zero-padded to two digits in the custom event names,
    /// so index 7 gives tpx_level_07_cleared. It then fills the labels.
    /// </summary>
    void SendEventCompleteProgression()
    {
        int CurrentLevelIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);
        string levelValue;

        levelValue = menuLevels.arrayLevels[CurrentLevelIndex - 1];

        MatchCollection tempMatch = Regex.Matches(levelValue, "[0-9]+");

        int world = Int32.Parse(tempMatch[0].Value);
        int level = Int32.Parse(tempMatch[1].Value);

        Debug.Log("Logging a level up event.");
        FirebaseAnalytics.LogEvent(
          FirebaseAnalytics.EventLevelUp,
          new Parameter(
            FirebaseAnalytics.ParameterLevel,
            CurrentLevelIndex)
        );
        FirebaseAnalytics.LogEvent("tpx_level_" + CurrentLevelIndex.ToString("D2") +"_cleared");
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_level", CurrentLevelIndex.ToString());
        AppsFlyer.trackRichEvent("af_level_achieved", eventValue);

        if (FB.IsInitialized)
        {
            FB.LogAppEvent("tpx_level_" + CurrentLevelIndex.ToString("D2") + "_cleared");
        }

        // The labels use the numbers parsed from the entry text, not the index: the level label
        // shows the second digit run and the world label the first.
        levelLabel.text = LocalizationManager.GetTermTranslation("Level", true) + " " + level + " " + LocalizationManager.GetTermTranslation("Cleared", true);
        worldLabel.text = LocalizationManager.GetTermTranslation("World", true) + " " + world;
    }

    /// <summary>
    /// Timeline: the panel appears and zooms at 1 s, the level score pops at 2 s and counts from 3
    /// s, then the gems pop and count a second later. The total follows, then the end sounds after
    /// 0.5 s. Each WaitForSeconds lasts at least a frame, so at 60 fps a score of 100 takes about
    /// 101 frames, near 1.7 s.
    /// </summary>
    IEnumerator SequenceWin()
    {
        hasFinished = false;
        levelScoreWon.transform.localScale = Vector3.zero;
        gemsWon.transform.localScale = Vector3.zero;
        // Ends the previous win's pulse before this one starts its own.
        panel.transform.DOKill();
        // Starts at zero scale so the elastic zoom grows the panel from nothing.
        panel.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(1f);

        panel.SetActive(true);

        Sequence zoomSequence = DOTween.Sequence();
        // The OutElastic ease overshoots past 1 and settles at 1 after half a second.
        zoomSequence.Append(panel.transform.DOScale(1, .5f).SetEase(Ease.OutElastic));

        zoomSequence.AppendCallback(() =>
        {
            // An endless yoyo pulse, started after the elastic zoom ends. The next win kills it.
            panel.transform.DOScale(1.1f, 1).SetLoops(-1, LoopType.Yoyo);
        });

        zoomSequence.Play();

        yield return new WaitForSeconds(1f);

        levelScoreWon.transform.DOScale(1, .25f);

        yield return new WaitForSeconds(1f);

        int currentLevelScoreToWin = PlayerPrefs.GetInt("CurrentLevelScoreToWin", 0);
        // Counts from 0 through the score inclusively. Reassigning and replaying the clip restarts
        // the counter sound on each step.
        for (int i = 0; i < currentLevelScoreToWin + 1; i++)
        {
            audioSource.clip = counterSound;
            audioSource.Play();

            levelScoreWon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty + i;

            yield return new WaitForSeconds(.01f);
        }

        gemsWon.transform.DOScale(1, .25f);

        yield return new WaitForSeconds(1f);

        int currentTime = PlayerPrefs.GetInt("PointsConvertedFromTime", 0);
        for (int i = 0; i < currentTime + 1; i++)
        {
            audioSource.clip = counterSound;
            audioSource.Play();
            gemsWon.GetComponentInChildren<TextMeshProUGUI>().text = string.Empty + i;

            yield return new WaitForSeconds(.05f);
        }

        // The same sum ManageScore saved, shown only after both counts finish.
        int sumScored = currentTime + currentLevelScoreToWin;
        scoreWon.GetComponent<TextMeshProUGUI>().text = string.Empty + sumScored;

        scoreWon.SetActive(true);

        yield return new WaitForSeconds(.5f);

        audioSource.clip = tachanSound;

        audioSource.Play();

        audioSourceClap.Play();

        // From here on, a tap continues instead of skipping.
        hasFinished = true;
    }

    public void OnTap()
    {

        if (hasFinished == true)
        {
            // Leaves the win screen before Continue is sent to the GameManager state machine.
            UIManager.ShowUiElementAndHideAllTheOthers("Playing", "Main");

            gameManager.SendEvent("Continue");
            
        }
        else
        {
            fastForward = true;
        }
    }

    public void OnRateUsAsk()
    {
        
        // Only opens the rating URL; no flag or event is recorded here.
        RateUsManager.OpenRateUsURL();
    }

}
