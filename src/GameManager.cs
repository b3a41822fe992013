/*
 * Loads and advances game levels as additive scenes. The saved 1-based CurrentLevelIndex selects
 * an entry of menuLevels.arrayLevels. The first two digit runs in that entry give the world and
 * level numbers. LoadLevel unloads the scene named in the static lastSceneLoaded, then loads
 * "World{w}Level{l}" additively. NEXT_LEVEL marks the current entry with 2, moves the index on
 * (wrapping at the end), then swaps scenes the same way and sends the "Continue" event to the
 * state machine.
 */
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker;
using Firebase.Analytics;
using Facebook.Unity;
using Firebase;
using I2.Loc;
using System;
using System.Text.RegularExpressions;
using TMPro;

public class GameManager : BaseKustomFSM
{
    public Ball ball;
    public WaterDeath water;

    public Menu_Levels menuLevels;

    AsyncOperation asyncUnload;
    string sceneNameToLoad;

    public static string lastSceneLoaded;

    bool isSceneUnloaded = false;
    void OnEnable()
    {
        //On load scene, Get references
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    void OnSceneUnloaded(Scene arg0)
    {
    }

    void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {

    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {

    }

    #region HOME EVENTS
    public void LoadLevel()
    {
        int worldInd;
        int levelInd;

        GetWorldAndLevel(out worldInd,out levelInd);

        // The name is rebuilt from the parsed numbers, so any entry whose first two digit runs are
        // 2 and 3 loads scene World2Level3.
        sceneNameToLoad = "World" + worldInd + "Level" + levelInd;

         StartCoroutine(UnloadLevelAndLoad(sceneNameToLoad));
    }
    #endregion

    #region LEVEL EVENTS



    public void GetWorldAndLevel(out int world, out int level)
    {
        // CurrentLevelIndex is 1-based with a default of 1, hence the - 1 below. It must lie
        // between 1 and arrayLevels.Length.
        int CurrentLevelIndex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);

        //WORK AROUND TO LOAD WORLD AND LEVEL forcing to load in orer

        string levelValue = menuLevels.arrayLevels[CurrentLevelIndex - 1];

        // Only the first two digit runs are read: match 0 is the world and match 1 is the level.
        // An entry with fewer than two runs makes the indexing below throw.
        MatchCollection tempMatch = Regex.Matches(levelValue, "[0-9]+");

        world = Int32.Parse(tempMatch[0].Value);
        level = Int32.Parse(tempMatch[1].Value);
    }
    // This one is called when TAP on screen doest continue the level
    IEnumerator UnloadLevelAndLoad(string sceneLoad)
    {
        // On the first load nothing has been loaded additively yet, so it goes straight to
        // LoadScene.
        if (lastSceneLoaded != null)
        {
            asyncUnload = SceneManager.UnloadSceneAsync(lastSceneLoaded);
            Debug.Log("UNLOAD: " + lastSceneLoaded + ", LOAD: " + sceneLoad);

            isSceneUnloaded = false;

            // Polls once per frame until the unload completes, so the old level is gone before the
            // new one is added.
            while (!asyncUnload.isDone)
            {
                yield return null;
            }

            // lastSceneLoaded is static, so it outlives this component and tells the next call
            // which scene to unload.
            lastSceneLoaded = sceneLoad;

            // This runs once the unload has finished.
            SceneManager.LoadScene(sceneLoad, LoadSceneMode.Additive);
        }
        else
        {
              lastSceneLoaded = sceneLoad;
                    SceneManager.LoadScene(sceneLoad, LoadSceneMode.Additive);
        }
      
    }

    // this one is called when the level CONTINUE, move to next level. WE DONT GO TO MENU
    IEnumerator UnloadLevelAndLoadAndContinue(string sceneLoad)
    {
        // Expects lastSceneLoaded to be set by an earlier load; unlike UnloadLevelAndLoad it has
        // no first-load branch.
        asyncUnload = SceneManager.UnloadSceneAsync(lastSceneLoaded);

        Debug.Log("UNLOAD: " + lastSceneLoaded +", LOAD: " + sceneLoad);
        isSceneUnloaded = false;

        while (!asyncUnload.isDone)
        {
            yield return 0;
        }

        lastSceneLoaded = sceneLoad;
        SceneManager.LoadScene(sceneLoad, LoadSceneMode.Additive);

        // LoadScene completes on the following frame, so waiting one frame lets the new level
        // exist before Continue is sent.
        yield return 0;

        SendEvent("Continue");
    }



    #endregion
    /// <summary>
    /// Writes 2 under the current entry's key. It returns the world number, outputs the level
    /// number parsed from that entry, and outputs the raw 1-based index.
    /// </summary>
    int MarkLevelPassed(out int level, out int levelindex)
    {
        levelindex = PlayerPrefs.GetInt("CurrentLevelIndex", 1);

        string levelValue = this.menuLevels.arrayLevels[levelindex - 1];

        PlayerPrefs.SetInt(levelValue, 2);

        MatchCollection tempMatch = Regex.Matches(levelValue, "[0-9]+");
        int world = Int32.Parse(tempMatch[0].Value);
        level = Int32.Parse(tempMatch[1].Value);
        return world;

    }


    public void OnChangeSkin(Ball _ball)
    {
        ball = _ball;
    }

    public void RESTART()
    {
        
    }
    public void NEXT_LEVEL()
    {
        int level,levelindex;

        //We get levelindex, which points at the next level in the array
        int world = MarkLevelPassed(out level, out levelindex);

        // levelindex is still the 1-based current index, which read as a 0-based index names the
        // next entry. Past the end it wraps to 0: with 20 entries, finishing index 20 gives 20 >
        // 19, so entry 0 is next.
        if (levelindex > menuLevels.arrayLevels.Length-1)
        {
            levelindex = 0;
        }

        string levelValue = menuLevels.arrayLevels[levelindex];
        MatchCollection tempMatch = Regex.Matches(levelValue, "[0-9]+");
        // world and level are overwritten with the next entry's numbers, replacing the values from
        // MarkLevelPassed.
        world = Int32.Parse(tempMatch[0].Value);
        level = Int32.Parse(tempMatch[1].Value);


        string nextLevelKey = "World" + world + "Level" + level;
        // Only a key that was never set (0) becomes 1, so a level already marked 2 keeps that
        // mark.
        if (PlayerPrefs.GetInt(nextLevelKey) == 0)
        {
            PlayerPrefs.SetInt(nextLevelKey, 1);
        }


        // Stores the next entry's 1-based index; after wrapping to 0 this stores 1.
        int nextLevelIndex = levelindex + 1;
        PlayerPrefs.SetInt("CurrentLevelIndex", nextLevelIndex);
        
        //Fire Continue it will load a new scene
        StartCoroutine(UnloadLevelAndLoadAndContinue(levelValue));
    }
}
