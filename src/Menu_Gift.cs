/*
 * Runs the gift screen, where one random item can be claimed per waiting period. Update shows
 * either the claim button or the continue button, depending on the gift timer. Claim picks and
 * records an item, then plays a timed box-opening sequence. The sequence stores the current time
 * and a full 24-hour wait in PlayerPrefs, then returns to the start screen. Tapping local
 * notification 1 clears the wait and opens this screen directly. When an exit request is pending,
 * the screen instead shows a goodbye message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UTNotifications;

public class Menu_Gift : MonoBehaviour
{

    /// <summary>
    /// 24 * 60 * 60 = 86400 seconds, one day.
    /// </summary>
    public const int TimeToGetGift = 24 * 60 * 60; //Segundo

    public TextMeshProUGUI notificationCaption;
    public TextMeshProUGUI notificationText;
    public Menu_Levels levels;
    public SpriteRenderer spriteGift;
    public TextMeshPro nameGift;

    public TimeToGIFT timeGIFT;

    public Button claim;
    public Button continueToGame;

    public Animator animator;

    public AudioClip openBox;
    public AudioClip congrats;
    public GameObject particles;

    public GameObject giftSprite;

    AudioSource audioSource;

    /// <summary>
    /// Static and set for the whole sequence, so a second tap during the animation cannot grant
    /// another gift.
    /// </summary>
    static bool isInTransition;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Subscribed once in Start, so notification taps are handled from then on.
        Manager.Instance.OnNotificationClicked += OnNotificationClicked;
    }

    private void OnEnable()
    {

        if (ExitManager.isInExitRequest)
        {
            particles.SetActive(false);
            giftSprite.SetActive(false);
            notificationCaption.text = I2.Loc.LocalizationManager.GetTermTranslation("Goodbye GIFT caption");
            notificationText.text = I2.Loc.LocalizationManager.GetTermTranslation("Goodbye GIFT");
        }

    }

    private void OnDisable()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so the buttons switch as soon as the timer allows a claim.
        if (timeGIFT.canBeOpened)
        {
            claim.gameObject.SetActive(true);
            continueToGame.gameObject.SetActive(false);
        }
        else
        {
            claim.gameObject.SetActive(false);
            continueToGame.gameObject.SetActive(true);
        }
    }

    public void ContinueToExit()
    {
        Application.Quit();
    }
    public void Claim()
    {
        if (!isInTransition)
        {
            GenerateRandomGift();

            StartCoroutine(SequenceWinGift());
        }
    }

    void GenerateRandomGift()
    {
        GameItem gameItem = InventoryManager.Instance.inventoryAsset.ReturnRandomGift();
        spriteGift.sprite = gameItem.icon;
        nameGift.text = gameItem.name;

        if (gameItem.name == "Unlock Level")
        {
            // Integer Random.Range excludes the upper bound, so any index from 0 to Length - 1 can
            // be drawn.
            int l = Random.Range(0, levels.arrayLevels.Length);

            string lvlString = levels.arrayLevels[l];
            System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(lvlString, "[0-9]+");
            int world = int.Parse(mc[0].Value);
            int stage = int.Parse(mc[1].Value);

            nameGift.text += " World " + world + " Level " + stage;

            // Writes 3 under the chosen level's name, the same kind of key Menu_Levels seeds with
            // 1 for World1Level1.
            PlayerPrefs.SetInt(lvlString, 3);

        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent("tpx_gift_" + gameItem.name + "_opened");
        AppsFlyer.trackEvent("tpx_gift_" + gameItem.name + "_opened", "1");
        if (Facebook.Unity.FB.IsInitialized) Facebook.Unity.FB.LogAppEvent("tpx_gift_" + gameItem.name + "_opened");

        InventoryManager.Instance.TryAddToInventory(gameItem);
    }

    System.Collections.IEnumerator SequenceWinGift()
    {
        isInTransition = true;

        audioSource.clip = openBox;
        audioSource.Play();

        animator.SetTrigger("open_box");

        // Timing: particles appear at 0.4 s, the item at 0.8 s, and the screen changes at 3.8 s.
        yield return new WaitForSeconds(0.4f);

        particles.SetActive(true);
        yield return new WaitForSeconds(0.4f);

        giftSprite.SetActive(true);
        audioSource.clip = congrats;
        audioSource.Play();

        yield return new WaitForSeconds(3f);

        timeGIFT.canBeOpened = false;
        // The claim time is stored as the text form of DateTime.Now.ToBinary().
        PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());

        PlayerPrefs.SetFloat("TimeLeftToGIFT", TimeToGetGift);
        PlayerPrefs.Save();
        DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Init Wait For Play", "Main", false, false);
        isInTransition = false;
    }

    public void OnNotificationClicked(ReceivedNotification notification)
    {
        // Only notification id 1 opens the gift; other ids are ignored.
        if (notification.id == 1)
        {
            Debug.Log("OnNotificationClicked!");

            timeGIFT.timeLeft = 0;
            PlayerPrefs.SetFloat("TimeLeftToGIFT", 0);
            timeGIFT.forceOpenGift = true;
            DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Gift", "Main", false, false);
        }
    }
}
