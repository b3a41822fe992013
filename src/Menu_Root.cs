/*
 * Signs in to Google Play Games one frame after start and counts app sessions in PlayerPrefs. It
 * also passes a newly chosen ball to every menu that keeps a ball reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;

public class Menu_Root : MonoBehaviour
{
    public Menu_Playing playing;
    public Menu_Skin skins;
    public Menu_InitWaitForPlay init;


    /// <summary>
    /// Static, so NumberTimesPlayed rises once per app run even if this Start runs again after a
    /// scene reload.
    /// </summary>
    static bool gameStartedInSession = false;

    // Use this for initialization
    IEnumerator Start()
    {
        yield return 0;
        GooglePlayGames.PlayGamesPlatform.Activate();
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        // The callback only logs the result; nothing else waits on sign-in.
        Social.localUser.Authenticate(SuccessAuth);


        if (!gameStartedInSession)
        {
            gameStartedInSession = true;
            int timesPlayed=PlayerPrefs.GetInt("NumberTimesPlayed",0);
            PlayerPrefs.SetInt("NumberTimesPlayed",timesPlayed+1);
        }
    }

    void SuccessAuth(bool obj, string text)
    {
        Debug.Log("GOOGLE PLAY GAMES SuccessAuth " + text + " " + obj);

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnChangeSkinBroadcast(Ball ball)
    {
        playing.OnChangeSkin(ball);
        // The Progress component is looked up under the Playing menu on each broadcast instead of
        // being kept in a field.
        playing.GetComponentInChildren<Progress>().OnChangeSkin(ball);
        skins.OnChangeSkin(ball);
        init.OnChangeSkin(ball);
    }
}
