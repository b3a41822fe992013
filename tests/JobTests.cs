/*
 * Drives the game end to end through GameTest: each test feeds text commands (wait, click, press,
 * drag, release, contact, key, notify, type, quit) to Program.Run. It then checks PlayerPrefs,
 * printed log lines, object activity and component fields. Objects are found by name through Obj
 * and Get, which take the last matching entry in Host.Objects. NewRun inside a test relaunches the
 * game with saved preferences kept, which is how persistence across runs is checked. Dispose also
 * fails any test after which Host.Errors is not empty.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TalroDor.VSRATE;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

/// <summary>One test for each job the game offers, played through the example's scenes and commands.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Looked up again on every access, so after a scene load it resolves to whichever GameManager
    /// is last in Host.Objects at that moment.
    /// </summary>
    GameManager Game { get { return Get<GameManager>("GameManager"); } }

    [Fact]
    public void Start_InitialisesServicesLoadsTheCurrentLevelAndCountsTheRunOnce()
    {
        // The short wait lets the first frames run so the services have printed their startup
        // lines before the checks.
        Run("wait 0.1");
        Assert.Contains("[appsflyer] init", Printed);
        Assert.Contains("[social] sign-in: not signed in", Printed);
        Assert.Contains("[scene] loaded World1Level1", Printed);
        Assert.True(Obj("Init Wait For Play").activeSelf);
        Assert.False(Obj("Gift").activeSelf);
        // Quitting, then NewRun, keeps the PlayerPrefs file, so the counter must read 2 after the
        // second start: one increment per run, not per frame or scene load.
        Run("wait 1", "quit");
        NewRun();
        Run("wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("NumberTimesPlayed"));
    }

    [Fact]
    public void Start_AppliesTheSavedSkinAndShowsAReadyGift()
    {
        // These values are saved before NewRun so the relaunched game reads them at startup; a
        // zero time left with a timestamp of now makes the gift ready immediately.
        PlayerPrefs.SetInt("CurrentBallIndex", 3);
        PlayerPrefs.SetFloat("TimeLeftToGIFT", 0);
        PlayerPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
        PlayerPrefs.Save();
        NewRun();
        Run("wait 0.1");
        Assert.Equal("Ball_Holes(Clone)", TheBall.name);
        Assert.True(Obj("Gift").activeSelf);
        Assert.True(Obj("Claim").activeSelf);
    }

    [Fact]
    public void Play_StartsTheLevelAndTurnsTimeIntoPoints()
    {
        Run("wait 0.1", "click Play", "wait 2");
        Assert.True(Game.IsState("Play Game"));
        Assert.Equal(1, PlayerPrefs.GetInt("tpx_user_total_attempts"));
        Assert.Contains("[analytics] level_start level=1", Printed);
        // Compared to 4 decimal places because the speed is a float.
        Assert.Equal(0.25f, Get<WaterDeath>("Water").displacementPerSecond, 4);
        Assert.Equal("1", Get<TextMeshProUGUI>("Time").text);
        Run("contact Ball Goal");
        // Reaching the goal after about two seconds of play is expected to convert time into 19
        // points.
        Assert.Equal(19, PlayerPrefs.GetInt("PointsConvertedFromTime"));
    }

    [Theory]
    [InlineData("Use", 0f, 0)]
    [InlineData("Skip", -4f, 1)]
    public void Play_WithAPowerUp_AsksFirst(string answer, float gravity, int left)
    {
        // Putting one item in the inventory before Play is what makes the game stop in Menu and
        // ask; the theory rows expect it to be the Antigravity item.
        InventoryManager.Instance.TryAddToInventory(InventoryManager.Instance.inventoryAsset.items[0]);
        Run("wait 0.1", "click Play", "wait 0.1");
        Assert.True(Game.IsState("Menu"));
        Run("click " + answer, "wait 0.1");
        Assert.True(Game.IsState("Play Game"));
        // Using it is expected to zero vertical gravity and consume the item; skipping leaves
        // gravity at -4 and the count at 1.
        Assert.Equal(gravity, Physics.gravity.y);
        Assert.Equal(left, InventoryManager.Instance.inventoryDictionary["Antigravity"].number);
    }

    [Fact]
    public void Jump_HoldsAimsAndLaunchesTheBall()
    {
        // Holding a press for 0.6 s is expected to enter AIMING, suspend gravity and draw the
        // 40-point trajectory line.
        Run("wait 0.1", "click Play", "press 540 600", "wait 0.6");
        Ball ball = TheBall;
        Rigidbody rb = ball.GetComponent<Rigidbody>();
        Assert.Equal(TouchableManager.STATE_JUMP.AIMING, TouchableManager.state);
        Assert.False(rb.useGravity);
        Assert.True(ball.lineRenderer.enabled);
        Assert.Equal(40, ball.lineRenderer.positionCount);
        float cameraZ = Camera.main.transform.position.z;
        Run("drag 540 400", "wait 0.2", "drag 540 350", "wait 0.1");
        // Two drag steps must still play the stretch sound only once.
        Assert.Single(Regex.Matches(Printed, @"\[sound\] stretch"));
        Assert.True(Camera.main.transform.position.z < cameraZ);
        Run("release", "wait 0.02");
        // One short frame after release the ball has the launch velocity, with gravity restored
        // and the aim line hidden.
        Assert.Equal(new Vector3(0, 2.5f, 0), rb.velocity);
        Assert.True(rb.useGravity);
        Assert.False(ball.lineRenderer.enabled);
        Assert.Contains("[sound] release", Printed);
    }

    [Fact]
    public void Skins_ReplaceTheBallEverywhere()
    {
        // F2 swaps in a different ball prefab; every object that holds a ball reference must then
        // point at the single new instance.
        Run("wait 0.1", "key F2", "wait 0.1");
        Ball ball = TheBall;
        Assert.Equal("Ball_Foam(Clone)", ball.name);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Ball>());
        Assert.Same(ball, Game.ball);
        Assert.Same(ball, Get<GameCamera>("Main Camera").ball);
        Assert.Same(ball, Get<WaterDeath>("Water").ball);
        Assert.Same(ball, Find<Menu_Playing>().ball);
        Assert.Same(ball, Find<Menu_Skin>().ball);
        Assert.Same(ball, Find<Menu_InitWaitForPlay>().ball);
        Run("click Skins", "click Skin2");
        // A locked skin only plays the locked sound and leaves the Skins menu open.
        Assert.Contains("[sound] locked", Printed);
        Assert.True(Obj("Skins").activeSelf);
        Run("click Skin1", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentBallIndex"));
        Assert.Equal("Ball_01(Clone)", TheBall.name);
        Assert.True(Obj("Init Wait For Play").activeSelf);
    }

    [Fact]
    public void LevelSelect_ShowsProgressAndLoadsTheChosenLevel()
    {
        // Level states are planted before the first wait so the level menu builds its cells from
        // them.
        PlayerPrefs.SetInt("World1Level2", 2);
        PlayerPrefs.SetInt("World1Level3", 3);
        Run("wait 0.1", "click Levels");
        Assert.Equal("cellPassed", Get<Image>("Cell2").sprite.name);
        // Cell3 has a saved state and shows no lock; Cell4 has none and stays locked, and clicking
        // it only plays the locked sound.
        Assert.False(Obj("Cell3").transform.Find("Lock").gameObject.activeSelf);
        Assert.True(Obj("Cell4").transform.Find("Lock").gameObject.activeSelf);
        Run("click Cell4");
        Assert.Contains("[sound] locked", Printed);
        // The scroll position is set by hand before loading a level, to check that reopening the
        // menu keeps 0.3 instead of resetting it.
        Get<Scrollbar>("Scrollbar").value = 0.3f;
        Run("click Cell3", "wait 0.1");
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevelIndex"));
        Assert.Contains("[scene] loaded World1Level3", Printed);
        Run("click Levels");
        Assert.Equal(0.3f, Get<Scrollbar>("Scrollbar").value);
    }

    [Fact]
    public void Win_SavesTheScoreAndGoesOnToTheNextLevel()
    {
        Run("wait 0.1", "click Play", "wait 1", "contact Ball Goal", "wait 1.1");
        Assert.True(Obj("Win").activeSelf);
        Assert.InRange(TheBall.transform.position.y, 8, 9);
        Assert.Equal(0, TheBall.transform.localScale.x, 3);
        // The saved score is the 100 points for winning plus the points converted from time.
        int total = 100 + PlayerPrefs.GetInt("PointsConvertedFromTime");
        Assert.Equal(total, PlayerPrefs.GetInt("World1Level1Score"));
        // The first click on the Win screen shows the score; the second moves on to the next
        // level.
        Run("click Win");
        Assert.Equal(total.ToString(), Get<TextMeshProUGUI>("Score").text);
        Run("click Win", "wait 0.2");
        // Winning marks the level with state 2 and opens the next one with state 1.
        Assert.Equal(2, PlayerPrefs.GetInt("World1Level1"));
        Assert.Equal(1, PlayerPrefs.GetInt("World1Level2"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevelIndex"));
        Assert.Contains("[scene] loaded World1Level2", Printed);
        Assert.True(Game.IsState("Play Game"));
        Assert.True(Obj("Playing").activeSelf);
        // A second win in the run: the first win's pulse is gone, and a tap before the panel shows
        // still shows it.
        Transform panel = Find<Menu_Win>().panel.transform;
        // Half a second after the second goal the panel is still at zero scale, so a tap at that
        // point must both show it and jump it to full scale.
        Run("wait 1", "contact Ball Goal", "wait 0.5");
        Assert.Equal(Vector3.zero, panel.localScale);
        Run("click Win");
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(Vector3.one, panel.localScale);
    }

    [Fact]
    public void Die_ShowsTheFailScreenThenRetries()
    {
        Run("wait 0.1", "click Play", "wait 0.5", "contact Water Ball", "wait 0.1");
        Assert.True(Obj("End").activeSelf);
        Assert.True(Game.IsState("Dead"));
        // The ad banner stays up for a while; after 9.5 s it must be gone and play restarted from
        // a reloaded scene, hence two load lines.
        Run("click WatchAd");
        Assert.True(TappxManagerUnity.instance.bannerShown);
        Run("wait 9.5");
        Assert.False(TappxManagerUnity.instance.bannerShown);
        Assert.Equal("Go", Get<TextMeshProUGUI>("Sequence").text);
        Assert.True(Obj("Playing").activeSelf);
        Assert.True(Game.IsState("Play Game"));
        Assert.Equal(2, Regex.Matches(Printed, @"\[scene\] loaded World1Level1").Count);
    }

    [Fact]
    public void Water_RisesOnlyWhilePlayingRipplesAndSoundsNearTheBall()
    {
        Run("wait 0.1");
        WaterDeath water = Get<WaterDeath>("Water");
        float start = water.transform.position.y;
        // Touching the water before Play must neither move it nor kill the ball.
        Run("contact Water Ball", "wait 1");
        Assert.Equal(start, water.transform.position.y);
        Assert.True(TheBall.IsState("Alive"));
        Run("click Play", "wait 1");
        // One second of play at 0.25 units per second raises it by about 0.25; the range allows
        // for frame timing.
        Assert.InRange(water.transform.position.y - start, 0.24f, 0.27f);
        Assert.Contains(water.GetComponent<MeshFilter>().mesh.vertices, v => v.y != 0);
        TheBall.transform.position = water.transform.position + new Vector3(0, 4, 0);
        Run("wait 0.02");
        // The water sound is expected at 0.6 with the ball 4 units above and silent 12 units
        // above; the volume is checked one frame after each move.
        Assert.Equal(0.6f, water.GetComponent<AudioSource>().volume, 1);
        TheBall.transform.position = water.transform.position + new Vector3(0, 12, 0);
        Run("wait 0.02");
        Assert.Equal(0f, water.GetComponent<AudioSource>().volume);
        water.Restart();
        Assert.Equal(start, water.transform.position.y);
        Assert.True(water.IsState("Idle"));
    }

    [Fact]
    public void Pickups_AreCreditedOnce()
    {
        // Coin and diamond are credited once each; a second contact with the coin after 0.6 s must
        // leave the count at 1.
        Run("wait 0.1", "click Play", "contact Ball Coin", "contact Ball Diamond", "wait 0.6");
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Gems"));
        Assert.Equal("1", Get<TextMeshProUGUI>("CoinsText").text);
        Assert.True(Obj("ScorePopTextCoin(Clone)").activeSelf);
        Assert.True(Obj("ScorePopTextGem(Clone)").activeSelf);
        Run("contact Ball Coin", "wait 0.6");
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void Enemies_SpawnFromThePoolAndTheChomperHunts()
    {
        // Before Play no enemy may spawn, even after 3.5 s.
        Run("wait 3.5");
        Assert.DoesNotContain(Host.Objects, g => g.name == "EnemyBall(Clone)");
        Vector3 chomperStart = Obj("Chomper").transform.position;
        Run("click Play", "wait 3.1");
        Assert.True(Obj("EnemyBall(Clone)").GetComponent<Rigidbody>().velocity.z < 0);
        Run("wait 1");
        GameObject chomper = Obj("Chomper");
        // In one second the chomper is expected to have moved just under half a unit.
        Assert.InRange(Vector3.Distance(chomperStart, chomper.transform.position), 0.47f, 0.5f);
        Run("wait 11.2");
        // After 11.2 more seconds exactly four enemy balls exist, which checks that spawning is
        // capped by the pool.
        Assert.Equal(4, Host.Objects.Count(g => g.name == "EnemyBall(Clone)"));
        Run("contact Chomper Ball");
        Assert.Equal("Reposition", chomper.GetComponent<ComecocosEnemy>().GetPrevState());
        Assert.True(chomper.GetComponent<ComecocosEnemy>().IsState("Move"));
    }

    [Fact]
    public void Stage_SetsUpTheLevelAndTheProgressBarFollowsTheClimb()
    {
        // Set to START before the stage loads so the check below proves that stage setup resets it
        // to NONE.
        TouchableManager.state = TouchableManager.STATE_JUMP.START;
        Run("wait 0.1");
        Assert.Equal("Tower1", Obj("Cylinder").GetComponent<MeshRenderer>().material.name);
        Assert.Equal(100, PlayerPrefs.GetInt("CurrentLevelScoreToWin"));
        Assert.Equal(0.25f, Get<PlayMakerFSM>("Water").FsmVariables.GetFsmFloat("displacementSpeed").Value, 4);
        Assert.Equal(TouchableManager.STATE_JUMP.NONE, TouchableManager.state);
        Run("click Play", "wait 0.1");
        // The progress bar starts near 0; with the ball held still at y 4.75 it must read 0.5.
        Assert.Equal(0, Get<Image>("ProgressBar").fillAmount, 2);
        TheBall.GetComponent<Rigidbody>().useGravity = false;
        TheBall.GetComponent<Rigidbody>().velocity = Vector3.zero;
        TheBall.transform.position = new Vector3(0, 4.75f, 0);
        Run("wait 0.02");
        Assert.Equal(0.5f, Get<Image>("ProgressBar").fillAmount, 2);
    }

    [Fact]
    public void DailyGift_CountsDownAndGivesAnItem()
    {
        Run("wait 0.1");
        // On a first run the gift countdown starts from a full day, so after the first frames it
        // shows 23:59:59.
        Assert.Equal("23:59:59", Get<TextMeshProUGUI>("Timer").text);
        // A notify with argument 2 must not show the gift; a notify with argument 1 then shows it.
        Run("notify 2", "wait 0.1");
        Assert.False(Obj("Gift").activeSelf);
        Run("notify 1", "wait 0.1", "click Claim", "wait 4");
        Assert.True(Obj("Init Wait For Play").activeSelf);
        // Claiming resets the countdown to 86400 seconds and stores a timestamp.
        Assert.Equal(86400f, PlayerPrefs.GetFloat("TimeLeftToGIFT"));
        Assert.True(PlayerPrefs.HasKey("sysString"));
        // The gift gives either an inventory item or a level with state 3, so either outcome
        // passes.
        Assert.True(!InventoryManager.Instance.IsInventoryEmpty() || Find<Menu_Levels>().arrayLevels.Any(l => PlayerPrefs.GetInt(l) == 3));
        Run("notify 1", "wait 0.1", "click Claim", "wait 4");
        // Splitting on the prefix yields one more piece than occurrences: two claims give two
        // analytics lines.
        Assert.Equal(2, Printed.Split("[analytics] tpx_gift_").Length - 1);
    }

    [Fact]
    public void Exit_SaysGoodbyeAndQuitsSavingTheTime()
    {
        Run("wait 0.1", "click Exit", "wait 5");
        // The goodbye caption is expected after the 5 s wait that follows Exit.
        Assert.Equal("Goodbye GIFT caption", Get<TextMeshProUGUI>("Caption").text);
        Run("click Continue");
        Assert.True(Host.Quitted);
        NewRun();
        Assert.True(PlayerPrefs.HasKey("sysString"));
        // About five seconds were spent before quitting, so the saved time left is 86400 minus
        // roughly 5.
        Assert.InRange(PlayerPrefs.GetFloat("TimeLeftToGIFT"), 86394, 86396);
    }

    [Fact]
    public void Rating_WindowLinksAndUpdatePopUp()
    {
        Run("wait 0.1", "click Rating");
        Assert.True(RateUsManager.RateUsIsVisible());
        Assert.Equal("Hide Rating Windows", Get<Text>("Label").text);
        Run("click RateUs");
        // Link targets are checked through the printed url lines, since no browser is opened.
        Assert.Contains("[url] market://details?id=com.example.towerball", Printed);
        Assert.False(RateUsManager.RateUsIsVisible());
        Run("click Rating", "click SendEmail");
        Assert.Contains("[url] mailto:me@example.com?subject=My%20Subject&body=My%20Body%0D%0AFull%20of%20non-escaped%20chars", Printed);
        Run("click Rating", "click Close", "click MoreGames");
        Assert.False(RateUsManager.RateUsIsVisible());
        Assert.Contains("[url] http://u3d.as/9cs", Printed);
        // Setting the static flag by hand stands for an available update; Ok then opens the store
        // a second time.
        Menu_InitWaitForPlay.ShowPopUpUpdate = true;
        Run("click Ok");
        Assert.Equal(2, Regex.Matches(Printed, "market://").Count);
    }

    [Fact]
    public void CelebrationFloor_ThrowsBodiesUpWithASpin()
    {
        Run("wait 0.1", "click Play", "contact Ball Goal", "wait 0.1");
        Rigidbody2D confetti = Get<Rigidbody2D>("Confetti");
        Vector2 before = confetti.velocity;
        Run("contact CelebrationFloor Confetti");
        Vector2 impulse = confetti.velocity - before;
        // The impulse is read as the change in velocity caused by the contact: upward between 349
        // and 451, sideways at most half the upward part, with a nonzero spin.
        Assert.InRange(impulse.y, 349, 451);
        Assert.InRange(Math.Abs(impulse.x), 0, impulse.y * 0.5f);
        Assert.NotEqual(0, confetti.angularVelocity);
    }

    [Fact]
    public void CameraFrustumMesh_IsAClosedBoxInCameraSpace()
    {
        Mesh mesh = Camera.main.GenerateFrustumMesh();
        Vector3[] v = mesh.vertices, n = mesh.normals;
        // 24 vertices are 6 faces of 4 each, so each face can carry its own normal; 36 indices are
        // 12 triangles.
        Assert.Equal(24, v.Length);
        Assert.Equal(36, mesh.triangles.Length);
        for (int face = 0; face < 6; face++)
            Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal(n[face * 4], n[face * 4 + i]));
        // Unity's default camera has a 60 degree vertical field of view and near plane 0.3:
        // tan(30°) × 0.3 ≈ 0.1732, and x is scaled by the 1080/1920 aspect to about -0.0974.
        float halfHeight = (float)Math.Tan(Math.PI / 6) * 0.3f;
        Assert.Equal(new Vector3(-halfHeight * 1080 / 1920, -halfHeight, 0.3f), v[0]);
        // The far face lies at Unity's default far plane of 1000.
        Assert.Equal(1000, v[4].z, 2);
    }

    [Fact]
    public void NotificationControls_ValidateRememberAndPopUp()
    {
        Run("wait 0.1");
        Assert.True(Manager.Instance.Initialized);
        Assert.True(Obj("WaitForInitialized").activeSelf);
        // A non-numeric entry shows the Incorrect marker, disables Send and gives the label the
        // helper's disabled color.
        Run("type Field abc", "wait 0.02");
        Assert.True(Obj("Incorrect").activeSelf);
        Assert.False(Get<Button>("Send").interactable);
        Assert.Equal(Get<UTNotifications.ButtonHelper>("Send").DisabledColor, Get<Text>("SendLabel").color);
        Run("type Field 42", "click Send");
        Assert.False(Obj("Incorrect").activeSelf);
        Assert.Contains("screenPoint", Printed);
        Assert.Contains("[notifications] schedule sent", Printed);
        Run("click Toggle", "click More");
        // With the toggle on, More opens a popup with two children; after Cancel all, More must
        // open none.
        Assert.Equal(2, Obj("Popup(Clone)").transform.childCount);
        Run("click Cancel all", "click More");
        Assert.Contains("[notifications] all cancelled", Printed);
        Assert.DoesNotContain(Host.Objects, g => g.name == "Popup(Clone)");
        Run("quit");
        NewRun();
        // The field text and toggle state must survive a quit and relaunch.
        Assert.Equal("42", Get<InputField>("Field").text);
        Assert.True(Get<Toggle>("Toggle").isOn);
    }

    [Fact]
    public void FsmHelpers_FollowTheGraph()
    {
        Run("wait 0.1");
        Assert.Equal("Menu", Game.GetState());
        Run("click Play", "wait 0.1");
        Assert.Equal("Play Game", Game.GetState());
        Assert.Equal("Menu", Game.GetPrevState());
        Assert.False(Game.IsState("Play"));
        // An event delayed by 1 s must not fire at 0.9 s but must have fired by 1.1 s.
        Game.SendEventDelay("Die", 1);
        Run("wait 0.9");
        Assert.True(Game.IsState("Play Game"));
        Run("wait 0.2");
        Assert.True(Game.IsState("Dead"));
        Game.ResetFSM();
        Assert.True(Game.IsState("Menu"));
        // A bare BaseKustomFSM on an object gives a null state, an empty previous state and false
        // for IsState, and SendEvent must not log an error, since Dispose checks Host.Errors.
        BaseKustomFSM noFsm = Obj("Coins").AddComponent<BaseKustomFSM>();
        Run("wait 0.02");
        Assert.Null(noFsm.GetState());
        Assert.Equal("", noFsm.GetPrevState());
        Assert.False(noFsm.IsState("Menu"));
        noFsm.SendEvent("Play");
    }
}
