/*
 * Seeds the current ball index to 1 on first run and plays select or locked sounds on one shared
 * AudioSource. It also tracks the active ball and returns to the start screen on quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DoozyUI;

public class Menu_Skin : MonoBehaviour
{

    AudioSource audioSource;

    public AudioClip lockSound;
    public AudioClip selectSound;

    public Ball ball;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        if (!PlayerPrefs.HasKey("CurrentBallIndex"))
        {
            // Menu_InitWaitForPlay reads this key to pick the ball skin.
            PlayerPrefs.SetInt("CurrentBallIndex", 1);
        }
    }

    public void PlaySelect()
    {
        // Reassigning the clip and calling Play stops any sound still playing on this source.
        audioSource.clip = selectSound;
        audioSource.Play();
    }

    public void PlayLocked()
    {
        audioSource.clip = lockSound;
        audioSource.Play();
    }

    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }

    public void OnClickQuit()
    {
        DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Init Wait For Play", "Main", false, false);
    }
}
