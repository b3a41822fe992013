/*
 * Shows one level button in the level menu. Its state is kept in PlayerPrefs under
 * World<world>Level<level>, defaults to 0 (blocked), and is reread on every enable, so progress
 * saved elsewhere shows when the menu reopens. The state picks the lock icon and the background
 * sprite from Menu_Levels. Clicking any non-blocked cell stores levelIndex as CurrentLevelIndex
 * and switches to the main screen; a blocked cell only plays the locked sound.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
    public enum STATE_CELL
    {
        /// <summary>
        /// The order fixes the stored ints: 0 blocked, 1 current, 2 passed, 3 unlocked.
        /// </summary>
        BLOCKED, CURRENT, PASSED, UNLOCKED
    }

    public STATE_CELL state;
    public int world;
    public int level;
    public int levelIndex;

    Menu_Levels menu_Levels;
    Transform lockImage;

    void Awake()
    {
        lockImage = transform.Find("Lock");
        menu_Levels = FindObjectOfType<Menu_Levels>();

        string key = "World" + world + "Level" + level;
        if (!PlayerPrefs.HasKey(key))
            PlayerPrefs.SetInt(key, 0);

        state = (STATE_CELL)PlayerPrefs.GetInt("World" + world + "Level" + level);
    }

    void OnEnable()
    {
        // The label shows the level number within its world, while levelIndex is what gets saved
        // on click.
        GetComponentInChildren<TextMeshProUGUI>().text = "" + level;

        state = (STATE_CELL)PlayerPrefs.GetInt("World" + world + "Level" + level);
        switch (state)
        {
            case STATE_CELL.BLOCKED:
                lockImage.gameObject.SetActive(true);
                GetComponent<Image>().sprite = menu_Levels.cellEmpty;
                break;
            case STATE_CELL.CURRENT:
                lockImage.gameObject.SetActive(false);
                GetComponent<Image>().sprite = menu_Levels.cellCurrent;
                break;
            case STATE_CELL.PASSED:
                lockImage.gameObject.SetActive(false);
                GetComponent<Image>().sprite = menu_Levels.cellPassed;
                break;
            case STATE_CELL.UNLOCKED:
                lockImage.gameObject.SetActive(false);
                // An unlocked level not yet played uses the empty sprite, as a blocked cell does,
                // but without the lock.
                GetComponent<Image>().sprite = menu_Levels.cellEmpty;
                break;
            default:
                break;
        }
    }

    void OnDisable()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClick()
    {
        switch (state)
        {
            case STATE_CELL.BLOCKED:
                menu_Levels.PlayLocked();
                break;
            case STATE_CELL.CURRENT:
            case STATE_CELL.PASSED:
                menu_Levels.PlaySelect();
                PlayerPrefs.SetInt("CurrentLevelIndex", levelIndex);
                DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Init Wait For Play", "Main", false, false);
                break;
            case STATE_CELL.UNLOCKED:
                menu_Levels.PlaySelect();
                PlayerPrefs.SetInt("CurrentLevelIndex", levelIndex);
                DoozyUI.UIManager.ShowUiElementAndHideAllTheOthers("Init Wait For Play", "Main", false, false);
                break;
            default:
                break;
        }
    }
}
