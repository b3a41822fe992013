/*
 * Prepares the start screen. Each time it is enabled, it reloads the level, then one frame later
 * sets the saved ball skin and restarts ball and water. On its first start, it jumps to the gift
 * screen if a gift is ready. It also holds the static death flag read by Menu_Playing and the
 * update popup trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DoozyUI;
using UnityEngine.Events;
using DG.Tweening;



public class Menu_InitWaitForPlay : MonoBehaviour
{
    public Ball ball;
    public WaterDeath water;
    public GameManager gameManager;
    public Menu_Gift menuGift;

    UINotification notification;

    public static bool justDied;

    public static string showPopUpUpdateDescription= string.Empty;
    static bool showPopUpUpdate;
    public static bool ShowPopUpUpdate
    {
        get
        {
            return showPopUpUpdate;
        }
        set
        {
            // Setting true shows an update popup whose Ok button calls Ok, then clears the flag at
            // once. Setting false does nothing.
            if (value)
            {
                UIManager.ShowNotification(
                "UINotification Update",
                -1,
                false,
                "Update",
                showPopUpUpdateDescription,
                null,
                new string[] { "Ok" },
                new string[] { "Ok" }, new UnityAction[] { Ok },
                null);
                showPopUpUpdate = false;
            }
        }
    }

    static UnityAction mn;
    static void Ok()
    {
        TalroDor.VSRATE.RateUsManager.OpenRateUsURL();
    }

    private void OnEnable()
    {
        StartCoroutine(ResetSomeData());
    }

    public System.Collections.IEnumerator ResetSomeData()
    {
        gameManager.LoadLevel();
        yield return 0;
        ball.SetSkin(PlayerPrefs.GetInt("CurrentBallIndex"));
        ball.Restart();
        water.Restart();
    }

    /// <summary>
    /// Unlike ResetSomeData, this waits a frame before loading the level and leaves the water
    /// alone.
    /// </summary>
    public System.Collections.IEnumerator ResetSomeDataAfterDie()
    {
        yield return 0;
        gameManager.LoadLevel();
        yield return 0;
        ball.SetSkin(PlayerPrefs.GetInt("CurrentBallIndex"));
        ball.Restart();
    }

    IEnumerator Start()
    {
        // The gift check runs once, one frame after start; gifts that become ready later are not
        // caught here.
        yield return 0;

        if (menuGift.timeGIFT.canBeOpened)
        {

            DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Gift", "Main", false, false);

        }

    }

    public void TrackEventPressPlay()
    {
        AppsFlyer.trackEvent("PressPlay", "1");
    }


    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }
}
