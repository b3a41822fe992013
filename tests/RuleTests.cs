/*
 * Checks the game rules the jobs depend on by planting PlayerPrefs, relaunching with NewRun and
 * reading back saved values, printed lines and menu fields. Progress, scores, unlocks, the gift
 * timer, cell states and ball physics are each checked at their boundary values.
 */
using System;
using System.Linq;
using TalroDor.VSRATE;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on: progress, scores, unlocks, timers, cells and physics.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Saved first because NewRun resets all statics and only the saved preferences carry over into
    /// the new run.
    /// </summary>
    void StartAt(int levelIndex)
    {
        PlayerPrefs.SetInt("CurrentLevelIndex", levelIndex);
        PlayerPrefs.Save();
        NewRun();
        Run("wait 0.1");
    }

    static void WinAndGoOn()
    {
        // Two clicks on Win are needed: the first shows the score, the second loads the next
        // level.
        Run("click Play", "contact Ball Goal", "wait 0.1", "click Win", "click Win", "wait 0.2");
    }

    [Fact]
    public void NextLevel_AfterTheLastWrapsToTheFirst()
    {
        // Index 21 is World 3 Level 7; winning it must wrap CurrentLevelIndex back to 1.
        StartAt(21);
        Assert.Contains("[scene] loaded World3Level7", Printed);
        WinAndGoOn();
        Assert.Equal("Level 7 Cleared", Find<Menu_Win>().levelLabel.text);
        Assert.Equal("World 3", Find<Menu_Win>().worldLabel.text);
        Assert.Equal(2, PlayerPrefs.GetInt("World3Level7"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevelIndex"));
        Assert.Contains("[scene] loaded World1Level1", Printed);
    }

    [Fact]
    public void WorldAndLevel_AreReadFromTheCurrentIndex()
    {
        PlayerPrefs.SetInt("CurrentLevelIndex", 10);
        int world, level;
        Find<GameManager>().GetWorldAndLevel(out world, out level);
        // With seven levels per world, index 10 gives world (10-1)/7+1 = 2 and level (10-1)%7+1 =
        // 3.
        Assert.Equal(2, world);
        Assert.Equal(3, level);
    }

    [Fact]
    public void Win_KeepsABetterSavedScoreAndNeverDowngradesAPassedLevel()
    {
        PlayerPrefs.SetInt("World1Level1Score", 500);
        PlayerPrefs.SetInt("World1Level2", 2);
        Run("wait 0.1");
        WinAndGoOn();
        // A win worth about 100 to 120 points must not overwrite 500, nor post a score; an already
        // passed next level stays at 2 instead of dropping to 1.
        Assert.Equal(500, PlayerPrefs.GetInt("World1Level1Score"));
        Assert.DoesNotContain("[social] score", Printed);
        Assert.Equal(2, PlayerPrefs.GetInt("World1Level2"));
    }

    [Theory]
    [InlineData(7, "BallState2")]
    [InlineData(19, "BallState6")]
    public void Win_UnlocksSkinsAtTheirLevelsAndAsksForARatingOnceAtSeven(int levelIndex, string skin)
    {
        StartAt(levelIndex);
        Run("click Play", "contact Ball Goal", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt(skin));
        // The rating window appears only for the win at index 7, and the repeat win must not show
        // it again.
        Assert.Equal(levelIndex == 7, RateUsManager.RateUsIsVisible());
        RateUsManager.HideRateUsWindows();
        StartAt(levelIndex);
        Run("click Play", "contact Ball Goal", "wait 0.1");
        Assert.False(RateUsManager.RateUsIsVisible());
    }

    [Fact]
    public void Win_CelebratesAllLevelsClearedOnlyTheFirstTime()
    {
        foreach (string level in Find<Menu_Levels>().arrayLevels)
            PlayerPrefs.SetInt(level, level == "World1Level1" ? 1 : 2);
        Run("wait 0.1", "click Play", "contact Ball Goal", "wait 0.1");
        Assert.True(Find<Menu_Win>().allClearedText.activeSelf);
        Assert.Equal(21, PlayerPrefs.GetInt("LevelNumberCleared"));
        Assert.Contains("[analytics] tpx_level_all_cleared", Printed);
        StartAt(1);
        Run("click Play", "contact Ball Goal", "wait 0.1");
        Assert.False(Find<Menu_Win>().allClearedText.activeSelf);
    }

    [Theory]
    [InlineData(5, 15)]
    [InlineData(30, 0)]
    [InlineData(-200, 100)]
    public void LeavingPlay_TurnsSecondsIntoClampedPoints(float seconds, int points)
    {
        Run("wait 0.1", "click Play", "wait 0.1");
        Find<Menu_Playing>().timeSpendInLevel = seconds;
        Run("contact Water Ball");
        Assert.Equal(points, PlayerPrefs.GetInt("PointsConvertedFromTime"));
    }

    [Fact]
    public void GiftTimer_SubtractsTheTimeSinceExit()
    {
        PlayerPrefs.SetFloat("TimeLeftToGIFT", 3600);
        PlayerPrefs.SetString("sysString", DateTime.Now.AddHours(-2).ToBinary().ToString());
        PlayerPrefs.Save();
        NewRun();
        Run("wait 0.1");
        // One hour left minus two hours away gives about -3600; the timer then shows 00:00:00
        // instead of a negative time.
        Assert.InRange(PlayerPrefs.GetFloat("TimeLeftToGIFT"), -3610, -3599);
        Assert.True(Obj("Gift").activeSelf);
        Assert.Equal("00:00:00", Get<TextMeshProUGUI>("Timer").text);
    }

    [Fact]
    public void GiftTimer_ShowsHoursMinutesAndSeconds()
    {
        PlayerPrefs.SetFloat("TimeLeftToGIFT", 3725.4f);
        PlayerPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.Save();
        NewRun();
        Run("wait 0.02");
        // 3725.4 s is 1 h, 2 min and 5.4 s, shown as 01:02:05 with the fraction dropped.
        Assert.Equal("01:02:05", Get<TextMeshProUGUI>("Timer").text);
    }

    [Fact]
    public void Cells_SeedTheirStatesOnTheFirstRun()
    {
        Run("wait 0.1", "click Levels");
        Assert.True(PlayerPrefs.HasKey("World3Level7"));
        // A first visit to the level menu creates a key for every level, even the last one, with
        // state 0.
        Assert.Equal(0, PlayerPrefs.GetInt("World3Level7"));
        Assert.Equal("cellCurrent", Get<Image>("Cell1").sprite.name);
        Assert.Equal("cellEmpty", Get<Image>("Cell2").sprite.name);
        Run("click Back", "click Skins");
        Assert.Equal(2, PlayerPrefs.GetInt("BallState1"));
        Assert.Equal(0, PlayerPrefs.GetInt("BallState2"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentBallIndex"));
    }

    [Fact]
    public void SkinCell_UnblockedSelectsItsBall()
    {
        PlayerPrefs.SetInt("BallState4", 1);
        Run("wait 0.1", "click Skins");
        Assert.False(Obj("Skin4").transform.Find("Ball/Lock").gameObject.activeSelf);
        Run("click Skin4", "wait 0.1");
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentBallIndex"));
        Assert.Equal("Ball_Sharp(Clone)", TheBall.name);
    }

    [Fact]
    public void Predict_MatchesTheFlight()
    {
        Run("wait 0.1", "click Play", "wait 0.1");
        Ball ball = TheBall;
        Rigidbody rb = ball.GetComponent<Rigidbody>();
        rb.velocity = new Vector3(1, 3, 0);
        ball.Predict(rb, ball.transform.position, rb.velocity, 40);
        Vector3 predicted = Ball.resultsPlot[39];
        // Point 39 lies at 0.8 s, so each of the 40 steps spans 0.02 s; after 0.8 s of real flight
        // the ball must be within 0.01 of it.
        Assert.Equal(0.8f, Ball.resultsTime[39], 4);
        Run("wait 0.8");
        Assert.True(Vector3.Distance(predicted, ball.transform.position) < 0.01f);
    }

    [Theory]
    [InlineData(50, 0.5f)]
    [InlineData(150, 1f)]
    public void BallBounce_IsLouderForFasterImpacts(float speed, float volume)
    {
        Run("wait 0.1");
        TheBall.GetComponent<Rigidbody>().velocity = new Vector3(0, speed, 0);
        Run("contact Ball Chomper");
        // The rows are consistent with speed / 100 capped at 1: 50 gives 0.5, 150 gives 1.
        Assert.Equal(volume, TheBall.GetComponent<AudioSource>().volume, 3);
        Assert.Contains("[sound] bounce", Printed);
    }
}
