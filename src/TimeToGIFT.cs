using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimeToGIFT : MonoBehaviour
{
    private TextMeshProUGUI text;
    public DateTime dateTime;

    public bool canBeOpened { get; set; }

    public double timeLeft = Menu_Gift.TimeToGetGift;
    DateTime currentDate;
    DateTime oldDate;

    public bool forceOpenGift = false;

    private void Awake() { }

    private void OnEnable()
    {
        // Stored as a float, so fractions below float precision are lost; 86400 seconds is one
        // full day.
        timeLeft = PlayerPrefs.GetFloat("TimeLeftToGIFT", Menu_Gift.TimeToGetGift);

        currentDate = System.DateTime.Now;

        // With no saved time, the elapsed span is zero and the countdown restarts at a full
        // day.
        if (!PlayerPrefs.HasKey("sysString"))
        {
            oldDate = System.DateTime.Now;
            timeLeft = Menu_Gift.TimeToGetGift;
        }
        else
        {
            oldDate = System.DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString")));
        }

        print("oldDate: " + oldDate);

        // Difference in days, hours, and minutes.
        TimeSpan ts = currentDate.Subtract(oldDate);

        print("Difference: " + ts);

        // Deducts real time since the last save, e.g. 3600 left and saved two hours ago gives
        // -3600, so the gift is ready. The time left is saved with the time it was saved at, so a
        // later enable deducts only what has passed since.
        timeLeft -= ts.TotalSeconds;
        PlayerPrefs.SetFloat("TimeLeftToGIFT", (float)timeLeft);
        PlayerPrefs.SetString("sysString", currentDate.ToBinary().ToString());
        PlayerPrefs.Save();

        if(timeLeft <= 0)
        {
            canBeOpened = true;
        }
        else
        {
            canBeOpened = false;
        }

        // Applied after the save, so the stored time left is not zeroed by it.
        if (forceOpenGift == true)
        {
            forceOpenGift = false;
            canBeOpened = true;
            timeLeft = 0;
        }
    }

    void OnDisable()
    {
        // The time left and the exit timestamp are written only while the game is closing.
        if (ExitManager.isInExitRequest) // Make sure the game is closing 
        {
            PlayerPrefs.SetFloat("TimeLeftToGIFT", (float)timeLeft);
            PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
            PlayerPrefs.Save();
        }
    }

    // Use this for initialization
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!canBeOpened)
        {
            timeLeft -= Time.deltaTime;
        }
        else
        {
            timeLeft = 0;
        }

        // Once the timer passes zero, the next frame pins it at 0.
        if (timeLeft < 0)
        {
            canBeOpened = true;
        }

        // For example, 3725.4 seconds shows as 01:02:05; a full 86400 shows 00:00:00 because hours
        // wrap at 24.
        int seconds = (int)(timeLeft % 60);//Use the euclidean division for the seconds.
        int minutes = (int)(timeLeft / 60 % 60);//Use the euclidean division for the minutes.
        int hours = (int)((timeLeft / 3600) % 24);//Use the euclidean division for the hours.

        // update timer         
        text.text = string.Empty + hours.ToString("D2") + ":"
            + minutes.ToString("D2") + ":"
            + seconds.ToString("D2");
    }
}
