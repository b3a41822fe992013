/*
 * Drives one ball-skin button in the skin menu. The button's state is kept in PlayerPrefs under
 * BallState plus the index and is shown by a lock icon. Clicking an unblocked or current ball
 * swaps the live ball's skin, saves it as CurrentBallIndex and returns to the main screen. The
 * enum order fixes the stored values: 0 blocked, 1 unblocked, 2 current.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BallCellSelector : MonoBehaviour
{
    public enum STATE_BALLSELECTOR
    {
        BLOCKED, UNBLOCKED, CURRENT
    }

    public STATE_BALLSELECTOR state;

    Menu_Skin menu_Skins;
    Transform lockImage;

    public int ballIndex;

    void Awake()
    {
        lockImage = transform.Find("Ball" + "/Lock");
        menu_Skins = FindObjectOfType<Menu_Skin>();

        string key = "BallState" + ballIndex;
        if (!PlayerPrefs.HasKey(key))
        {
            // On first run, ball 1 starts as current (2) and every other ball as blocked (0).
            if (ballIndex == 1)
                PlayerPrefs.SetInt(key, 2);
            else
                PlayerPrefs.SetInt(key, 0);
        }
        state = (STATE_BALLSELECTOR)PlayerPrefs.GetInt(key);
    }

    void OnEnable()
    {
        // If Awake found no Ball/Lock child, the state is not reread here and the icon is left
        // alone.
        if (!lockImage)
            return;

        state = (STATE_BALLSELECTOR)PlayerPrefs.GetInt("BallState" + ballIndex);
        switch (state)
        {
            case STATE_BALLSELECTOR.BLOCKED:
                lockImage.gameObject.SetActive(true);
                break;
            case STATE_BALLSELECTOR.UNBLOCKED:
                lockImage.gameObject.SetActive(false);
                break;
            case STATE_BALLSELECTOR.CURRENT:
                lockImage.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void OnClick()
    {
        switch (state)
        {
            case STATE_BALLSELECTOR.BLOCKED:
                menu_Skins.PlayLocked();
                break;
            case STATE_BALLSELECTOR.UNBLOCKED:
            case STATE_BALLSELECTOR.CURRENT:
                menu_Skins.PlaySelect();
                menu_Skins.ball.SetSkin(ballIndex);
                PlayerPrefs.SetInt("CurrentBallIndex", ballIndex);
                DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Init Wait For Play", "Main", false, false);
                break;

            default:
                break;
        }
    }
}
