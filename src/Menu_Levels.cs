/*
 * Keeps the level menu's scroll position in PlayerPrefs across openings. On first run it seeds the
 * current level index and the first level's key, both with 1. It also plays select or locked
 * sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Menu_Levels : MonoBehaviour
{

    public Sprite cellEmpty;
    public Sprite cellPassed;
    public Sprite cellCurrent;

    AudioSource audioSource;

    public AudioClip lockSound;
    public AudioClip selectSound;

    public Scrollbar scrollbar;

    /// <summary>
    /// Other menus read this by CurrentLevelIndex - 1 and parse two numbers from each entry, so
    /// entries need world and stage digits.
    /// </summary>
    public string[] arrayLevels = new string[21];

    private void OnEnable()
    {
        if (!PlayerPrefs.HasKey("ScrollBarLevels"))
        {
            // A fresh install starts the scrollbar at 1 until a position is saved on disable.
            PlayerPrefs.SetFloat("ScrollBarLevels", 1);
        }

        scrollbar.value = PlayerPrefs.GetFloat("ScrollBarLevels");
    }

    private void OnDisable()
    {
        PlayerPrefs.SetFloat("ScrollBarLevels", scrollbar.value);


    }

    // Use this for initialization
    void Awake()
    {
        // Awake runs before other scripts' Start, so the seeded keys exist when they are read
        // there.
        audioSource = GetComponent<AudioSource>();

        if (!PlayerPrefs.HasKey("CurrentLevelIndex"))
        {
            PlayerPrefs.SetInt("CurrentLevelIndex", 1);
        }

        if (!PlayerPrefs.HasKey("World1Level1"))
        {
            PlayerPrefs.SetInt("World1Level1", 1);
        }

    }

    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlaySelect()
    {
        // Both sounds share one AudioSource, so starting one cuts off the other.
        audioSource.clip = selectSound;
        audioSource.Play();
    }

    public void PlayLocked()
    {
        audioSource.clip = lockSound;
        audioSource.Play();
    }

    public void OnClickQuit()
    {
        DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Init Wait For Play", "Main", false, false);

    }
}
