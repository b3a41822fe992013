// The host's part: what Unity's scene files would hold (the main scene, the level scenes, the ball
// and enemy prefabs and the PlayMaker graphs), built in code as Unity loads them. Art is a blank
// placeholder: sprites, clips and materials carry only a name.
using System;
using DoozyUI;
using HutongGames.PlayMaker;
using TalroDor;
using TalroDor.VSRATE;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UTNotifications;

public static class Scenes
{
    /// <summary>
    /// The main scene's name, loaded in Single mode by Start.
    /// </summary>
    public const string Main = "Main";
    /// <summary>
    /// The six skin prefabs, each registered in BuildMain as the resource "Balls/" plus its name.
    /// </summary>
    static readonly string[] ballPrefabs = { "Ball_01", "Ball_Foam", "Ball_Holes", "Ball_Sharp", "Ball_Soccer", "Ball_Toy" };
    /// <summary>
    /// Filled by BuildMain and read by BuildLevel, so a level scene can be built only after the
    /// main scene has been.
    /// </summary>
    static WorldAsset[] worlds;

    /// <summary>Registers the scenes and loads the main one, as the player does at start.</summary>
    public static void Start()
    {
        Host.RegisterScene(Main, BuildMain);
        // 3 worlds by 7 levels give 21 scenes named like "World2Level5", the same names the level
        // cells are given in BuildMain.
        for (int w = 1; w <= 3; w++)
            for (int l = 1; l <= 7; l++)
            {
                // The copies are needed because a for loop shares its variable across iterations;
                // without them every lambda would see the values the loops ended on, w = 4 and l =
                // 8.
                int world = w, level = l;
                Host.RegisterScene("World" + w + "Level" + l, () => BuildLevel(world, level));
            }
        Host.LoadScene(Main, UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    /// <summary>
    /// The parent is set with worldPositionStays false before localPosition, so x, y and z are
    /// always relative to the parent, or world coordinates for a root object.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null)
            g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        // A null onClick lets callers add a component first and then wire that component's own
        // method as the listener.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static T Tmp<T>(string name, Transform parent, string text = "") where T : TMP_Text
    {
        T t = Obj(name, parent).AddComponent<T>();
        t.text = text;
        return t;
    }

    static AudioClip Clip(string name, float seconds = 0.5f)
    {
        // The clip holds seconds times 44100 mono samples: the default 0.5 s gives 22050 samples,
        // and 0.05 s gives 2205.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Audio(GameObject g, string clip = null)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        if (clip != null)
            source.clip = Clip(clip);
        return source;
    }

    static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// A screen is a UIElement in category "Main", the category every
    /// ShowUiElementAndHideAllTheOthers call here passes, and it starts inactive unless the caller
    /// turns it on.
    /// </summary>
    static UIElement Screen(string name, Transform canvas)
    {
        UIElement element = Obj(name, canvas).AddComponent<UIElement>();
        element.elementName = name;
        element.elementCategory = "Main";
        element.gameObject.SetActive(false);
        return element;
    }

    static GameObject BuildBall(string name)
    {
        GameObject g = Obj(name);
        // The Ball tag lets Program.Find resolve "Ball" to whichever skin is active.
        g.tag = "Ball";
        Ball ball = g.AddComponent<Ball>();
        ball.initialPosition = new Vector3(0, 0.5f, 0);
        ball.stretchSound = Clip("stretch");
        ball.releaseSound = Clip("release");
        ball.bounceSound = Clip("bounce");
        g.AddComponent<Rigidbody>().drag = 0.5f;
        g.AddComponent<SphereCollider>();
        Audio(g);
        ball.lineRenderer = g.AddComponent<LineRenderer>();
        // The trajectory line starts off; Handler turns showLine on when the ball is anchored and
        // off when it is released.
        ball.lineRenderer.enabled = false;
        Fsm fsm = g.AddComponent<PlayMakerFSM>().Fsm;
        fsm.AddState("Alive");
        // The Dead state's action finds the GameManager and sends it Die, which moves the game
        // graph from Play Game to Dead and so to the End screen.
        fsm.AddState("Dead", f => UnityEngine.Object.FindObjectOfType<GameManager>().SendEvent("Die"));
        fsm.AddTransition("Alive", "Die", "Dead");
        return g;
    }

    static void BuildMain()
    {
        // Each world asset gets its own tower material and a levelScore of 100, 150 and 200 for
        // worlds 1 to 3.
        worlds = new WorldAsset[3];
        for (int w = 0; w < 3; w++)
        {
            worlds[w] = Asset<WorldAsset>("World" + (w + 1));
            worlds[w].towerMaterial = new Material { name = "Tower" + (w + 1) };
            worlds[w].levelScore = 100 + 50 * w;
        }

        GameObject cameraObject = Obj("Main Camera", null, 0, 3.5f, -10);
        // The MainCamera tag is what makes Camera.main, which Program.Click uses for its test
        // point, find this camera.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        GameCamera gameCamera = cameraObject.AddComponent<GameCamera>();
        gameCamera.offsetY = 3;

        Obj("FingerGestures").AddComponent<FingerGestures>();

        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();

        GameManager gameManager = Obj("GameManager").AddComponent<GameManager>();
        // The game graph runs Menu, then Play to Play Game; from there Win leads to the Win screen
        // and Die to the End screen. Continue on Win goes to Next Level, which calls NEXT_LEVEL,
        // and a second Continue returns to Play Game. Play restarts after death, and no transition
        // leads back to Menu.
        Fsm game = gameManager.gameObject.AddComponent<PlayMakerFSM>().Fsm;
        game.AddState("Menu");
        game.AddState("Play Game");
        game.AddState("Win", f => UIManager.ShowUiElementAndHideAllTheOthers("Win", "Main"));
        game.AddState("Dead", f => UIManager.ShowUiElementAndHideAllTheOthers("End", "Main"));
        game.AddState("Next Level", f => f.GetComponent<GameManager>().NEXT_LEVEL());
        game.AddTransition("Menu", "Play", "Play Game");
        game.AddTransition("Play Game", "Win", "Win");
        game.AddTransition("Play Game", "Die", "Dead");
        game.AddTransition("Dead", "Play", "Play Game");
        game.AddTransition("Win", "Continue", "Next Level");
        game.AddTransition("Next Level", "Continue", "Play Game");

        GameObject waterObject = Obj("Water", null, 0, -3, 0);
        WaterDeath water = waterObject.AddComponent<WaterDeath>();
        Fsm waterFsm = waterObject.AddComponent<PlayMakerFSM>().Fsm;
        // Idle sets the rise speed to 0 and Up copies displacementSpeed (0.3) into it; Play is the
        // only transition, so the water does not return to Idle in this graph.
        waterFsm.Variables.GetFsmFloat("displacementSpeed").Value = 0.3f;
        waterFsm.AddState("Idle", f => f.GetComponent<WaterDeath>().displacementPerSecond = 0);
        waterFsm.AddState("Up", f => f.GetComponent<WaterDeath>().displacementPerSecond = f.FsmVariables.GetFsmFloat("displacementSpeed").Value);
        waterFsm.AddTransition("Idle", "Play", "Up");
        var quad = new Mesh { name = "Water quad" };
        // A 10 by 10 quad at the object's height, drawn as two triangles 0-1-2 and 0-2-3; the
        // trigger box below has the same 10 by 10 footprint.
        quad.vertices = new[] { new Vector3(-5, 0, -5), new Vector3(-5, 0, 5), new Vector3(5, 0, 5), new Vector3(5, 0, -5) };
        quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        waterObject.AddComponent<MeshFilter>().sharedMesh = quad;
        waterObject.AddComponent<MeshRenderer>();
        BoxCollider waterCollider = waterObject.AddComponent<BoxCollider>();
        waterCollider.size = new Vector3(10, 1, 10);
        waterCollider.isTrigger = true;
        Audio(waterObject, "water");
        gameManager.water = water;

        GameObject handlerObject = Obj("Handler");
        Handler handler = handlerObject.AddComponent<Handler>();
        handler.gameManager = gameManager;
        GameObject touchable = Obj("TouchableManager");
        touchable.AddComponent<TouchableManager>().handler = handler;
        // A press must be held 0.5 s to count as a long press.
        touchable.AddComponent<LongPressRecognizer>().Duration = 0.5f;

        ScorerManager scorer = Obj("ScorerManager").AddComponent<ScorerManager>();
        scorer.coins = Obj("Coins", canvas.transform).transform;
        scorer.coins.gameObject.AddComponent<Coins>();
        Tmp<TextMeshProUGUI>("CoinsText", scorer.coins, "0");
        scorer.gems = Obj("Gems", canvas.transform).transform;
        scorer.gems.gameObject.AddComponent<Gems>();
        Tmp<TextMeshProUGUI>("GemsText", scorer.gems, "0");
        scorer.keyImage = Obj("Key", canvas.transform);
        scorer.keyImage.AddComponent<Image>();
        // Both score pop texts are made prefabs showing "+1".
        scorer.scorePopTextCoin = Host.MakePrefab(Obj("ScorePopTextCoin"));
        scorer.scorePopTextCoin.AddComponent<TextMeshPro>().text = "+1";
        scorer.scorePopTextGem = Host.MakePrefab(Obj("ScorePopTextGem"));
        scorer.scorePopTextGem.AddComponent<TextMeshPro>().text = "+1";

        InventoryManager inventory = Obj("InventoryManager").AddComponent<InventoryManager>();
        inventory.inventoryAsset = Asset<InventoryAsset>("Inventory");
        // Only Antigravity is inventorable, so TryAddToInventory keeps it and returns false for
        // Unlock Level.
        GameItem antigravity = Asset<GameItem>("Antigravity");
        antigravity.name = "Antigravity";
        antigravity.inventorable = true;
        antigravity.icon = new Sprite { name = "antigravity" };
        GameItem unlockLevel = Asset<GameItem>("Unlock Level");
        unlockLevel.name = "Unlock Level";
        unlockLevel.icon = new Sprite { name = "unlock" };
        // ReturnRandomGift draws Random.Range(0, 2), so each of the two items can come out.
        inventory.inventoryAsset.items = new[] { antigravity, unlockLevel };

        ExitManager exitManager = Obj("ExitManager").AddComponent<ExitManager>();
        Obj("AppsFlyerKustom").AddComponent<AppsFlyerKustom>();
        Obj("TappxManagerUnity").AddComponent<TappxManagerUnity>();

        RateUsManager rateUs = Obj("RateUsManager").AddComponent<RateUsManager>();
        rateUs.settings = Asset<RateUsSettings>("RateUsSettings");
        rateUs.rateUsWindow = Obj("RateUsWindow", canvas.transform);
        // The rating window starts hidden; its three buttons are made with no listener and wired
        // to their component's handler once the component exists.
        rateUs.rateUsWindow.SetActive(false);
        ButtonRateUs rate = Button("RateUs", rateUs.rateUsWindow.transform, null).gameObject.AddComponent<ButtonRateUs>();
        rate.exitManager = exitManager;
        rate.panel = rateUs.rateUsWindow;
        rate.GetComponent<Button>().onClick.AddListener(rate.OnClikedRateUs);
        ButtonSendEmail mail = Button("SendEmail", rateUs.rateUsWindow.transform, null).gameObject.AddComponent<ButtonSendEmail>();
        mail.exitManager = exitManager;
        mail.panel = rateUs.rateUsWindow;
        mail.GetComponent<Button>().onClick.AddListener(mail.OnClikedSendEmail);
        ButtonClose close = Button("Close", rateUs.rateUsWindow.transform, null).gameObject.AddComponent<ButtonClose>();
        close.GetComponent<Button>().onClick.AddListener(close.OnClickedClose);

        // Levels
        UIElement levelsScreen = Screen("Levels", canvas.transform);
        Menu_Levels levels = levelsScreen.gameObject.AddComponent<Menu_Levels>();
        Audio(levelsScreen.gameObject);
        levels.cellEmpty = new Sprite { name = "cellEmpty" };
        levels.cellPassed = new Sprite { name = "cellPassed" };
        levels.cellCurrent = new Sprite { name = "cellCurrent" };
        levels.lockSound = Clip("locked");
        levels.selectSound = Clip("select");
        levels.scrollbar = Obj("Scrollbar", levelsScreen.transform).AddComponent<Scrollbar>();
        // Cell i maps to world i / 7 + 1 and level i % 7 + 1: i = 9 gives "World2Level3", world 2,
        // level 3 and levelIndex 10.
        for (int i = 0; i < 21; i++)
        {
            levels.arrayLevels[i] = "World" + (i / 7 + 1) + "Level" + (i % 7 + 1);
            Cell cell = Button("Cell" + (i + 1), levelsScreen.transform, null).gameObject.AddComponent<Cell>();
            cell.world = i / 7 + 1;
            cell.level = i % 7 + 1;
            cell.levelIndex = i + 1;
            cell.gameObject.AddComponent<Image>();
            cell.GetComponent<Button>().onClick.AddListener(cell.OnClick);
            Tmp<TextMeshProUGUI>("Number", cell.transform);
            Obj("Lock", cell.transform);
        }
        Button("Back", levelsScreen.transform, levels.OnClickQuit);
        gameManager.menuLevels = levels;

        // Skins
        UIElement skinsScreen = Screen("Skins", canvas.transform);
        Menu_Skin skins = skinsScreen.gameObject.AddComponent<Menu_Skin>();
        Audio(skinsScreen.gameObject);
        skins.lockSound = levels.lockSound;
        skins.selectSound = levels.selectSound;
        // Skins are numbered 1 to 6, each with a Lock object under a Ball child.
        for (int i = 1; i <= 6; i++)
        {
            BallCellSelector skin = Button("Skin" + i, skinsScreen.transform, null).gameObject.AddComponent<BallCellSelector>();
            skin.ballIndex = i;
            skin.GetComponent<Button>().onClick.AddListener(skin.OnClick);
            Obj("Lock", Obj("Ball", skin.transform).transform);
        }
        Button("Back", skinsScreen.transform, skins.OnClickQuit);

        // Gift: shown during the first frame so that its timer reads the saved time.
        UIElement giftScreen = Screen("Gift", canvas.transform);
        // Both flags are set: startHidden is true while the object itself is switched on.
        giftScreen.startHidden = true;
        giftScreen.gameObject.SetActive(true);
        Menu_Gift gift = giftScreen.gameObject.AddComponent<Menu_Gift>();
        Audio(giftScreen.gameObject);
        gift.animator = giftScreen.gameObject.AddComponent<Animator>();
        gift.openBox = Clip("open box");
        gift.congrats = Clip("congrats");
        gift.levels = levels;
        gift.notificationCaption = Tmp<TextMeshProUGUI>("Caption", giftScreen.transform, "Daily gift");
        gift.notificationText = Tmp<TextMeshProUGUI>("Text", giftScreen.transform, "Open your gift every day");
        // The timer's TimeToGIFT and its TextMeshProUGUI sit on the same object.
        gift.timeGIFT = Obj("Timer", giftScreen.transform).AddComponent<TimeToGIFT>();
        gift.timeGIFT.gameObject.AddComponent<TextMeshProUGUI>();
        gift.claim = Button("Claim", giftScreen.transform, gift.Claim);
        gift.continueToGame = Button("Continue", giftScreen.transform, gift.ContinueToExit);
        gift.particles = Obj("Particles", giftScreen.transform);
        // The particles and the gift sprite start inactive.
        gift.particles.SetActive(false);
        gift.giftSprite = Obj("GiftSprite", giftScreen.transform);
        gift.giftSprite.SetActive(false);
        gift.spriteGift = gift.giftSprite.AddComponent<SpriteRenderer>();
        gift.nameGift = Tmp<TextMeshPro>("GiftName", gift.giftSprite.transform);

        // Start screen
        UIElement initScreen = Screen("Init Wait For Play", canvas.transform);
        // Besides Gift, this is the only screen switched on here, so it is what shows at start.
        initScreen.gameObject.SetActive(true);
        Menu_InitWaitForPlay init = initScreen.gameObject.AddComponent<Menu_InitWaitForPlay>();
        init.water = water;
        init.gameManager = gameManager;
        init.menuGift = gift;

        // Playing, with its progress bar
        UIElement playingScreen = Screen("Playing", canvas.transform);
        Menu_Playing playing = playingScreen.gameObject.AddComponent<Menu_Playing>();
        playing.gameManager = gameManager;
        playing.menu_initWaitForPlay = init;
        playing.water = water;
        playing.handler = handler;
        playing.touchableManager = touchable;
        playing.menuLevels = levels;
        playing.textTime = Tmp<TextMeshProUGUI>("Time", playingScreen.transform);
        Progress progress = playingScreen.gameObject.AddComponent<Progress>();
        progress.bar = Obj("ProgressBar", playingScreen.transform).AddComponent<Image>();

        // Play records the press, then shows Playing and hides the other Main screens.
        Button("Play", initScreen.transform, () =>
        {
            init.TrackEventPressPlay();
            UIManager.ShowUiElementAndHideAllTheOthers("Playing", "Main");
        });
        Button("Levels", initScreen.transform, () => UIManager.ShowUiElementAndHideAllTheOthers("Levels", "Main"));
        Button("Skins", initScreen.transform, () => UIManager.ShowUiElementAndHideAllTheOthers("Skins", "Main"));
        Button("Exit", initScreen.transform, exitManager.OnQuitExit);
        ButtonShowRatingWindows rating = Button("Rating", initScreen.transform, null).gameObject.AddComponent<ButtonShowRatingWindows>();
        rating.GetComponent<Button>().onClick.AddListener(rating.OnClicked);
        rating.text = Obj("Label", rating.transform).AddComponent<Text>();
        OpenMoreGames more = Button("MoreGames", initScreen.transform, null).gameObject.AddComponent<OpenMoreGames>();
        more.GetComponent<Button>().onClick.AddListener(more.OnClicked);

        // Win: a tap anywhere on it is OnTap.
        UIElement winScreen = Screen("Win", canvas.transform);
        Menu_Win win = winScreen.gameObject.AddComponent<Menu_Win>();
        Audio(winScreen.gameObject);
        win.gameManager = gameManager;
        win.menuLevels = levels;
        win.counterSound = Clip("counter", 0.05f);
        win.tachanSound = Clip("tachan");
        win.audioSourceClap = Audio(Obj("Clap", winScreen.transform), "clap");
        win.panel = Obj("Panel", winScreen.transform);
        win.levelScoreWon = Tmp<TextMeshProUGUI>("LevelScore", winScreen.transform).gameObject;
        win.gemsWon = Tmp<TextMeshProUGUI>("TimePoints", winScreen.transform).gameObject;
        win.scoreWon = Tmp<TextMeshProUGUI>("Score", winScreen.transform).gameObject;
        win.allClearedText = Obj("AllCleared", winScreen.transform);
        win.allClearedText.SetActive(false);
        win.levelLabel = Tmp<TextMeshProUGUI>("LevelLabel", winScreen.transform);
        win.worldLabel = Tmp<TextMeshProUGUI>("WorldLabel", winScreen.transform);
        // The whole Win screen is a button, so "click Win" reaches OnTap.
        winScreen.gameObject.AddComponent<Button>().onClick.AddListener(win.OnTap);
        GameObject floor = Obj("CelebrationFloor", winScreen.transform, 0, -4, 0);
        floor.AddComponent<TriggerCelebrationFloor>();
        floor.AddComponent<BoxCollider2D>().isTrigger = true;
        // The confetti body sits 0.1 above the trigger floor, so it falls onto the floor's
        // trigger.
        GameObject confetti = Obj("Confetti", winScreen.transform, 0, -3.9f, 0);
        confetti.AddComponent<Rigidbody2D>();
        confetti.AddComponent<BoxCollider2D>();

        // End (failed level)
        UIElement endScreen = Screen("End", canvas.transform);
        Menu_End end = endScreen.gameObject.AddComponent<Menu_End>();
        end.menuLevels = levels;
        end.textSequence = Tmp<TextMeshProUGUI>("Sequence", endScreen.transform);
        end.picture = Obj("Picture", endScreen.transform).AddComponent<Image>();
        end.sprites = new Sprite[5];
        // Five sequence sprites, indexes 0 to 4.
        for (int i = 0; i < 5; i++)
            end.sprites[i] = new Sprite { name = "sequence" + i };
        Button("WatchAd", endScreen.transform, end.OnClickAd);

        BuildNotificationsPanel(canvas.transform);

        Menu_Root root = Obj("Menu_Root").AddComponent<Menu_Root>();
        root.playing = playing;
        root.skins = skins;
        root.init = init;

        // The skin prefabs are registered before the live ball is built.
        for (int i = 0; i < ballPrefabs.Length; i++)
            Host.RegisterResource("Balls/" + ballPrefabs[i], Host.MakePrefab(BuildBall(ballPrefabs[i])));
        // Last, so that everything a ball looks up in its OnEnable is awake.
        Ball ball = BuildBall("Ball").GetComponent<Ball>();
        // The live ball starts at its initialPosition (0, 0.5, 0) and is handed to each object
        // that follows it.
        ball.transform.position = ball.initialPosition;
        gameManager.ball = ball;
        gameCamera.ball = ball;
        init.ball = ball;
        playing.ball = ball;
        skins.ball = ball;
    }

    /// <summary>The notifications sample's controls; a raycast-ignoring graphic lies over Send.</summary>
    static void BuildNotificationsPanel(Transform canvas)
    {
        Transform panel = Obj("Notifications", canvas).transform;
        GameObject field = Obj("Field", panel);
        // The start value "1" matches the required pattern of one or more digits; "12" would also
        // match, while "" or "1a" would not.
        field.AddComponent<InputField>().text = "1";
        field.AddComponent<ValidatedInputField>().RequiredPattern = "^[0-9]+$";
        field.AddComponent<RememberValueInputField>();
        Obj("Incorrect", field.transform);

        GameObject toggle = Obj("Toggle", panel);
        toggle.AddComponent<Toggle>();
        toggle.AddComponent<RememberValueToggle>();

        // Send only prints. Its enabling depends on the field's validation, and its Overlay child
        // carries an ICanvasRaycastFilter that Program.Click asks first.
        Button send = Button("Send", panel, () => Console.WriteLine("[notifications] schedule sent"));
        send.gameObject.AddComponent<ValidatedInputDependent>().ValidatedInputFields = new[] { field.GetComponent<ValidatedInputField>() };
        send.gameObject.AddComponent<ButtonHelper>();
        Obj("SendLabel", send.transform).AddComponent<Text>().text = "Send";
        GameObject overlay = Obj("Overlay", send.transform);
        overlay.AddComponent<Image>();
        overlay.AddComponent<GraphicIgnoreRaycast>();

        // The item prefab holds a button with a Text label; the popup prefab uses it through
        // ItemPrefab.
        GameObject item = Obj("PopupItem");
        Button itemButton = Obj("ItemButton", item.transform).AddComponent<Button>();
        Obj("Label", itemButton.transform).AddComponent<Text>();
        Host.MakePrefab(item);
        GameObject popup = Host.MakePrefab(Obj("Popup"));
        popup.AddComponent<UTNotifications.Popup>().ItemPrefab = item;
        MoreButton more = Button("More", panel, null).gameObject.AddComponent<MoreButton>();
        more.PopupPrefab = popup;
        // Both menu entries only print a line.
        more.MenuItems = new[]
        {
            new MoreButton.PopupMenuItem("Cancel all", () => Console.WriteLine("[notifications] all cancelled")),
            new MoreButton.PopupMenuItem("Reset badge", () => Console.WriteLine("[notifications] badge reset"))
        };

        GameObject waiting = Obj("WaitForInitialized", panel);
        waiting.AddComponent<Text>().text = "Notifications ready";
        waiting.AddComponent<WaitForInitialized>();
    }

    static void BuildLevel(int world, int level)
    {
        Stage stage = Obj("Stage").AddComponent<Stage>();
        // World numbers 1 to 3 map to indexes 0 to 2 of the assets BuildMain made.
        stage.world = worlds[world - 1];
        // Water speed rises with world and level: world 2 level 3 gives 0.4 + 0.15 = 0.55, from
        // 0.25 at world 1 level 1 up to 0.95 at world 3 level 7.
        stage.speedWater = 0.2f * world + 0.05f * level;
        Transform t = stage.transform;

        GameObject cylinder = Obj("Cylinder", t, 0, 5, 2);
        cylinder.tag = "Cylinder";
        cylinder.AddComponent<MeshRenderer>();

        // The goal is placed higher on later levels: level 1 at 9, level 7 at 15.
        GameObject goal = Obj("Goal", t, 0, 8 + level, 0);
        goal.AddComponent<SphereCollider>().isTrigger = true;
        Fsm goalFsm = goal.AddComponent<PlayMakerFSM>().Fsm;
        goalFsm.AddState("Wait");
        // Reaching the goal calls GOAL on the ball, then sends Win to the game graph; the only way
        // in is TRIGGER ENTER from Wait.
        goalFsm.AddState("Reached", f =>
        {
            UnityEngine.Object.FindObjectOfType<Ball>().GOAL();
            UnityEngine.Object.FindObjectOfType<GameManager>().SendEvent("Win");
        });
        goalFsm.AddTransition("Wait", "TRIGGER ENTER", "Reached");

        GameObject coin = Obj("Coin", t, 0, 2, 0);
        coin.AddComponent<Coin>();
        coin.AddComponent<SphereCollider>().isTrigger = true;
        Audio(coin, "coin");
        GameObject diamond = Obj("Diamond", t, 1, 4, 0);
        diamond.AddComponent<Diamond>();
        diamond.AddComponent<SphereCollider>().isTrigger = true;
        Audio(diamond, "diamond");

        // The enemy is a prefab tagged Enemy. The spawner launches it from its own spot (0, 6, 5)
        // with a force of -100 along z and a frequenceSpawn of 3.
        GameObject enemy = Host.MakePrefab(Obj("EnemyBall"));
        enemy.tag = "Enemy";
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<SphereCollider>();
        enemy.AddComponent<EnemyBall>();
        EnemyBallSpawner spawner = Obj("Spawner", t, 0, 6, 5).AddComponent<EnemyBallSpawner>();
        spawner.prefabEnemy = enemy.transform;
        spawner.spawnTransform = spawner.transform;
        spawner.initialForce = new Vector3(0, 0, -100);
        spawner.frequenceSpawn = 3;

        GameObject chomper = Obj("Chomper", t, 2, 3, 0);
        chomper.AddComponent<ComecocosEnemy>();
        chomper.AddComponent<Rigidbody>().useGravity = false;
        chomper.AddComponent<SphereCollider>();
        // The chomper cycles Init, Idle, Calculate, Move, back to Idle on FINISHED; the global
        // Repos event jumps to Reposition from any state, which then goes to Move. Idle and Move
        // pass their method as the third argument, the others as the second.
        Fsm fsm = chomper.AddComponent<PlayMakerFSM>().Fsm;
        fsm.AddState("Init", f => f.GetComponent<ComecocosEnemy>().INIT());
        fsm.AddState("Idle", null, f => f.GetComponent<ComecocosEnemy>().IDLE());
        fsm.AddState("Calculate", f => f.GetComponent<ComecocosEnemy>().CALCULATE_NEXT_MOVE());
        fsm.AddState("Move", null, f => f.GetComponent<ComecocosEnemy>().MOVE());
        fsm.AddState("Reposition", f => f.GetComponent<ComecocosEnemy>().REPOSITION());
        fsm.AddTransition("Init", "FINISHED", "Idle");
        fsm.AddTransition("Idle", "FINISHED", "Calculate");
        fsm.AddTransition("Calculate", "FINISHED", "Move");
        fsm.AddTransition("Move", "FINISHED", "Idle");
        fsm.AddTransition("Reposition", "FINISHED", "Move");
        fsm.AddGlobalTransition("Repos", "Reposition");
    }
}
