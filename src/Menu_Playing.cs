/*
 * Runs the in-level screen. Enabling it runs the after-death reset if flagged, counts an attempt,
 * resets the level timer and starts Init. Init may pause on a power-up question until Use or Skip
 * answers. It then enables input, sends Play events, restarts ball and water, sets up the progress
 * bar and logs a level start. While active, Update counts elapsed seconds for display; on disable,
 * the time under 20 seconds becomes saved points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;

public class Menu_Playing : MonoBehaviour
{
    public GameManager gameManager;
    public Menu_InitWaitForPlay menu_initWaitForPlay;
    public WaterDeath water;
    public Ball ball;
    public Handler handler;
    public GameObject touchableManager;
    public Menu_Levels menuLevels;

    /// <summary>
    /// Set by Use or Skip to release the wait loop in Init.
    /// </summary>
    bool waitingAnswer;

    public float timeSpendInLevel;


    public TextMeshProUGUI textTime;

    // Use this for initialization
    void Start()
    {

    }

    private void Update()
    {

        timeSpendInLevel += Time.deltaTime;
        // The cast truncates toward zero, so with the timer starting at -1 the display reads 0 for
        // about the first two seconds.
        textTime.text = ((int)timeSpendInLevel).ToString();


    }

    private void OnEnable()
    {
        if (Menu_InitWaitForPlay.justDied)
        {
            // Cleared before the reset starts, so the after-death reset runs once per death.
            Menu_InitWaitForPlay.justDied = false;
            StartCoroutine(menu_initWaitForPlay.ResetSomeDataAfterDie());
        }

        waitingAnswer = false;
        StartCoroutine(Init());

        // The attempt count is kept in PlayerPrefs and mirrored to a Firebase user property after
        // each increment.
        PlayerPrefs.SetInt("tpx_user_total_attempts", PlayerPrefs.GetInt("tpx_user_total_attempts", 0) + 1);
        Firebase.Analytics.FirebaseAnalytics.SetUserProperty("tpx_user_total_attempts", PlayerPrefs.GetInt("tpx_user_total_attempts").ToString());

        timeSpendInLevel = -1;
    }

    private void OnDisable()
    {
        // Restores normal time speed whatever it was set to during play.
        Time.timeScale = 1;

        // Example: 7.8 s truncates to 7 and gives 13 points; 25 s gives -5, which is clamped to 0.
        int c = 20 - (int)timeSpendInLevel;
        c = Mathf.Clamp(c, 0, 100);
        PlayerPrefs.SetInt("PointsConvertedFromTime", c);
    }
    System.Collections.IEnumerator Init()
    {
        bool anyInventoryItem = !InventoryManager.Instance.IsInventoryEmpty();

        // Gravity is reset before the question, so zero gravity from an earlier Use does not carry
        // into this level.
        Physics.gravity = new Vector3(0, -4, 0);
        InventoryManager.usingAntiGravityOnThisLevel = false;
        if (anyInventoryItem)
        {
            string caption = I2.Loc.LocalizationManager.GetTermTranslation("PowerUp Caption");
            string notification = I2.Loc.LocalizationManager.GetTermTranslation("PowerUp Text");
            DoozyUI.UIManager.ShowNotification(
            "UINotification Question",
            -1,
            false,
            caption,
            notification,
            null,
             new string[] { "Use", "Skip" },
             new string[] { I2.Loc.LocalizationManager.GetTermTranslation("Use"), I2.Loc.LocalizationManager.GetTermTranslation("Skip") }, new UnityEngine.Events.UnityAction[] { Use, Skip }, null);



            // The do-while yields at least one frame before checking the answer.
            do
            {
                yield return 0;
            } while (!waitingAnswer);

            waitingAnswer = true;
        }

        touchableManager.SetActive(true);
        handler.gameObject.SetActive(true);

        gameManager.SendEvent("Play");
        water.SendEvent("Play");

        ball.Restart();
        water.Restart();
        water.SendEvent("Play");

        FindObjectOfType<Progress>().InitProgressBar();
        SendEventStartProgression();

        Stage stage = FindObjectOfType<Stage>();
        if (stage) stage.StartGame();
    }

    void Use()
    {
        InventoryManager.usingAntiGravityOnThisLevel = true;

        // The count is lowered only when positive, and the item is then stored back under the same
        // key.
        if (InventoryManager.Instance.inventoryDictionary.ContainsKey("Antigravity"))
        {
            InventoryManager.ItemDictionary item = InventoryManager.Instance.inventoryDictionary["Antigravity"];

            if (item.number > 0)
            {
                item.number--;
            }

            InventoryManager.Instance.inventoryDictionary["Antigravity"] = item;
        }

        if (InventoryManager.usingAntiGravityOnThisLevel)
        {
            // With antigravity chosen, physics objects stop falling for this level.
            Physics.gravity = Vector3.zero;
        }
        else
        {

            Physics.gravity = new Vector3(0, -4, 0);
        }

        waitingAnswer = true;

    }

    void Skip()
    {
        waitingAnswer = true;
        InventoryManager.usingAntiGravityOnThisLevel = true;

    }

    void OnLoadLevel(Scene arg0, LoadSceneMode arg1)
    {
        if (arg0.name.Contains("World") && arg0.name.Contains("Level"))
        {
        }
    }

    void SendEventStartProgression()
    {
        // Parses world and stage as Menu_End does; the entry needs two digit runs.
        int currIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);
        string l = menuLevels.arrayLevels[currIndex - 1];
        System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(l, "[0-9]+");
        int world = int.Parse(mc[0].Value);
        int stage = int.Parse(mc[1].Value);

        Debug.Log("Logging a level start event.");

        Firebase.Analytics.FirebaseAnalytics.LogEvent(
            Firebase.Analytics.FirebaseAnalytics.EventLevelStart,
            new Firebase.Analytics.Parameter[] {
    new Firebase.Analytics.Parameter(
        Firebase.Analytics.FirebaseAnalytics.ParameterLevel,
        currIndex)}
    );

        // D2 pads to two digits: index 3 gives tpx_level_03_attempt, index 12 gives
        // tpx_level_12_attempt.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(
          "tpx_level_" + currIndex.ToString("D2") + "_attempt");

        if (Facebook.Unity.FB.IsInitialized) Facebook.Unity.FB.LogAppEvent("tpx_level_" + currIndex.ToString("D2") + "_attempt");
    }
    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }
}
