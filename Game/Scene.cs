/*
 * Builds the whole game in code under one root: camera, sound, GUI, pop-ups, game, data, network,
 * ads, analytics and menu. The player, obstacle and level objects go under their own inactive
 * prefabs node. Build calls Create once. Helpers create objects and components, and Button and Pop
 * also record each button and pop-up in the public maps that Commands reads. Clips and sprites are
 * cached by name, so calls with the same name share one asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's scene, built in code as the engine would load it: every object under one inactive
/// root, every inspector field set, then the root activated so Awake runs after the fields are set.
/// Start runs in creation order, so objects are created in the order their Starts need.
/// </summary>
public class Scene
{
    /// <summary>
    /// Handles set during Create. Commands reads Root, Camera, Game and EndGame; the menu's button
    /// handlers read Menu when clicked.
    /// </summary>
    public GameObject Root;
    public Camera Camera;
    public PuffDivingGameController Game;
    public MenuController Menu;
    public TopPanelController TopPanel;
    public EndGameController EndGame;
    /// <summary>Buttons by name: the NGUI button and the handler its click would call.</summary>
    public readonly Dictionary<string, (UIButton button, Action handler)> Buttons = new Dictionary<string, (UIButton, Action)>();
    /// <summary>Pop-ups by name: howtoplay, results, brag.</summary>
    public readonly Dictionary<string, PopUp> PopUps = new Dictionary<string, PopUp>();

    /// <summary>
    /// Parent of every prefab. It is deactivated on its own, so everything under it stays inactive
    /// even after Root is activated.
    /// </summary>
    Transform m_prefabs;
    /// <summary>
    /// Caches for Clip and Spr, keyed by name.
    /// </summary>
    readonly Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
    readonly Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();

    /// <summary>Builds and activates the scene. The room server is the one YahooGamesNetworkController tests against.</summary>
    public static Scene Build(string roomHost = "127.0.0.1", int roomPort = 8184)
    {
        Scene s = new Scene();
        s.Create(roomHost, roomPort);
        return s;
    }

    void Create(string roomHost, int roomPort)
    {
        Root = new GameObject("Scene");
        Root.SetActive(false);
        // Deactivating this node separately keeps it inactive when Root.SetActive(true) runs at
        // the end of Create.
        m_prefabs = Make("prefabs", Root.transform).transform;
        m_prefabs.gameObject.SetActive(false);

        // Camera: orthographic, 10 units tall; the player starts 2.5 units above its centre.
        GameObject camGo = Make("Camera", Root.transform, 0, -2.5f, -10);
        camGo.tag = "MainCamera";
        // orthographicSize is half the view height, so 5 gives a view 10 units tall, from 5 above
        // to 5 below the camera.
        Camera = Add<Camera>(camGo, c => { c.orthographic = true; c.orthographicSize = 5; });
        CameraController cameraController = Add<CameraController>(camGo, c => {
            c.m_camera = Camera; c.m_fastModePlayerPositon = new Vector3(0, 2.5f, 0);
            c.m_slowModePlayerPosition = new Vector3(0, 1.5f, 0); c.m_slerpCameraFactor = 2;
        });

        GameObject soundGo = Make("Sound", Root.transform);
        AudioListener listener = Add<AudioListener>(Make("Listener", soundGo.transform));
        Add<SoundController>(soundGo, c => c.listener = listener);

        // GUI before the game: PuffDivingGameController.load calls GameGUIController.instance.load().
        GameObject gui = Make("GUI", Root.transform);
        // One Time label object is passed both to the GUI controller and, as the source, to
        // CloneUILabelText.
        UILabel time = Label("Time", gui.transform, "0.000 S");
        Add<PuffDivingGameGuiController>(gui, c => { c.m_time = time; c.m_percentage = Label("Percentage", gui.transform, "0.00%"); });
        Add<CloneUILabelText>(gui, c => { c.m_sourceLabel = time; c.m_targetLabel = Label("TimeShadow", gui.transform); });
        // Mini-map: a second camera drawn into the screen area between two points that follow the game camera.
        Add<UIViewport>(Make("MiniMap", gui.transform), v => {
            v.sourceCamera = Camera; v.fullSize = 20;
            // Both corners are children of the camera, so they move with it. Local x 1.5 to 2.8
            // and y 4.5 to 1.5 make a 1.3 by 3 unit box right of centre, with its top 0.5 below
            // the view's top edge.
            v.topLeft = Make("MiniMapTopLeft", camGo.transform, 1.5f, 4.5f).transform;
            v.bottomRight = Make("MiniMapBottomRight", camGo.transform, 2.8f, 1.5f).transform;
        });
        // The handler looks up GameGUIController.instance at click time, not now, so it uses
        // whichever instance is live then.
        Button("howtoplay", gui.transform, () => GameGUIController.instance.showHowToPlay());

        GameObject ui = Make("PopUps", Root.transform);
        HowToPlayController howTo = Pop<HowToPlayController>("howtoplay", ui.transform);
        Label("HowToPlayText", howTo.m_panel.transform, "Touch left or right to steer. Swipe up to puff up and fall slowly, swipe down to deflate. Avoid rocks, clouds, macaws and tiki masks; vines bounce you.");
        Button("closehowtoplay", howTo.m_panel.transform, () => howTo.hide());

        ResultsController results = Pop<ResultsController>("results", ui.transform);
        // These labels are wired after Pop returns. That is still before Awake and Start, because
        // the root is inactive.
        results.m_levelNameLabel = Label("LevelName", results.m_panel.transform);
        results.m_resultLabel = Label("Result", results.m_panel.transform);
        results.m_bestResultLabel = Label("BestResult", results.m_panel.transform);
        // Retry and menu go through onClickRetry and onClickMenu, which do nothing while the
        // pop-up's m_canBeUsed is false.
        Button("retry", results.m_panel.transform, () => results.onClickRetry());
        Button("menu", results.m_panel.transform, () => results.onClickMenu());

        BragController brag = Pop<BragController>("brag", ui.transform);
        Transform bp = brag.m_panel.transform;
        Label("BragText", bp, "You beat a friend!");
        brag.m_upPlayerPositionLabel = Label("UpPosition", bp);
        brag.m_downPlayerPositionLabel = Label("DownPosition", bp);
        brag.m_downPlayerName = Label("DownName", bp);
        brag.m_upPlayerImageTexture = Add<UITexture>(Make("UpImage", bp));
        brag.m_downPlayerImageTexture = Add<UITexture>(Make("DownImage", bp));
        brag.m_beatedOponentClip = Clip("beated");
        // The key string occurs verbatim in the message text below, so the two should be edited
        // together.
        brag.m_bragMessageNameKey = "{name}";
        brag.m_bragMessage = "{name} has beaten your best dive!";
        // Button returns the UIButton, so the brag controller gets a handle to the same button
        // that the map holds.
        brag.m_bragButton = Button("brag", bp, () => brag.onClickBrag());
        Button("closebrag", bp, () => brag.onClickClose());

        // The game before DataController, whose Start reads GameController.instance.
        GameObject gameGo = Make("Game", Root.transform);
        GameObject countGo = Make("CountDown", gameGo.transform);
        CountDownController countDown = Add<CountDownController>(countGo, c => {
            // The InitCountDown trigger calls notifyEndCountDown 3 s later, the same length as the
            // 3-second countdown clip.
            c.animator = Anim(countGo, ("InitCountDown", 3f, "notifyEndCountDown"));
            c.m_countDownSound = Clip("countdown", 3);
        });
        // The end-game object is built before the game controller so it can be handed to it below.
        EndGame = BuildEndGame(gameGo.transform);
        GameObject tutorial = Make("Tutorial", gameGo.transform);
        Label("TutorialText", tutorial.transform, "Touch to steer, swipe up to puff up");
        // The indices follow the return order of BuildObstaclePrefabs; the assignments below
        // depend on that order.
        GameObject[] obstacles = BuildObstaclePrefabs();
        Game = Add<PuffDivingGameController>(gameGo, c => {
            // Two levels, matched by two names here, two level prefabs below and the two track
            // sprites built in BuildMenu.
            c.developing = false; c.m_levels = 2; c.m_levelNames = new[] { "Waterfall", "Canyon" };
            c.m_countDown = countDown; c.m_cameraController = cameraController; c.m_endGameController = EndGame;
            // A limit of 2.5 gives a track 5 units wide, from -2.5 to 2.5, which the sideways
            // speed curve's 0.2 refers to.
            c.m_limitPositionX = 2.5f; c.m_playerPrefab = BuildPlayerPrefab();
            c.m_levelPrefabs = new[] { BuildLevel0(), BuildLevel1() };
            c.m_macawPrefab = obstacles[0]; c.m_cloudPrefab = obstacles[1]; c.m_rock1Prefab = obstacles[2];
            c.m_rock2Prefab = obstacles[3]; c.m_rock3Prefab = obstacles[4]; c.m_vinesPrefab = obstacles[5];
            c.m_tikiMaskPrefab = obstacles[6]; c.m_tutorialItem = tutorial;
            c.m_backgroundSound = Clip("background", 20); c.m_initGameSound = Clip("initgame");
        });

        Add<DataController>(Make("Data", Root.transform), c => { c.defaultPlayerTexture = Tex("defaultavatar"); c.timeToLoadPlayersData = 15; });

        GameObject net = Make("Network", Root.transform);
        NotificationsNetworkController notifications = Add<NotificationsNetworkController>(Make("Notifications", net.transform), c => {
            c.m_gcmSenderId = "100200300400"; c.m_notificationsTitle = "Diving"; c.m_notificationVibration = true; c.m_notificationSound = true;
        });
        Add<MainNetworkController>(net, c => {
            // The Facebook and game-server controllers are added inside MainNetworkController's
            // init. They therefore come after it in creation order, while Notifications comes
            // before it.
            c.m_facebookController = Add<FacebookNetworkController>(Make("Facebook", net.transform), f => { f.m_avatarSize = 64; f.m_inviteMessageText = "Come and dive with me!"; });
            c.m_ygnController = Add<YahooGamesNetworkController>(Make("GameServer", net.transform), y => {
                // Testing mode with roomHost and roomPort sends the room connection to the server
                // given on the command line. Build's defaults equal Program's, so both agree when
                // no option is given.
                y.m_YgnGameId = "diving-game"; y.m_YgnRoomType = "DivingRoom"; y.m_testing = true;
                y.m_testingServer = roomHost; y.m_testingPort = roomPort; y.m_reconnectionMinTime = 5;
                y.m_notificationNetworkController = notifications;
            });
        });

        Add<AdsController>(Make("Ads", Root.transform), c => { c.m_playsToShowAdd = 3; c.m_timeToShowAdd = 120; });
        Add<AnalyticsController>(Make("Analytics", Root.transform));

        // The menu is built last. MenuController does not depend on an earlier Start, because its
        // Update keeps polling until DataController reports that it is loaded.
        BuildMenu();

        // Start then runs on the first frame, which Commands steps before it handles its first
        // command.
        Root.SetActive(true);
    }

    EndGameController BuildEndGame(Transform parent)
    {
        GameObject go = Make("EndGame", parent);
        GameObject endPart = Make("EndPart", go.transform);
        GameObject bath = Make("Bath", endPart.transform);
        GameObject message = Make("EndMessage", go.transform);
        EndGameController c = Add<EndGameController>(go, e => {
            e.m_endWinGameAnimator = Anim(bath);
            // The message clip calls notifyEndMessageAnimation on the EndMessage object 1.5 s
            // after ShowEndGameMessage. The EndGameMessageController added there below is the
            // component wired back to c.
            e.m_endGameMessageAnimator = Anim(message, ("ShowEndGameMessage", 1.5f, "notifyEndMessageAnimation"));
            e.m_endGameMessageSprite = Add<SpriteRenderer>(message);
            e.m_winSprite = Spr("win"); e.m_loseSprite = Spr("lose");
            e.m_endPart = endPart;
            // The level counts 100 % one unit above the "End" trigger.
            e.m_endPlayablePointObject = Make("EndPlayablePoint", endPart.transform, 0, 1);
            e.m_winGameWaitTime = 1; e.m_winGameSoundWaitTime = 0.5f;
            e.m_splashSound = Clip("splash"); e.m_winSound = Clip("win", 2); e.m_loseSound = Clip("lose", 2);
        });
        // This is added after c exists, because its field points back to the end-game controller.
        Add<EndGameMessageController>(message, m => m.m_mainController = c);
        return c;
    }

    GameObject BuildPlayerPrefab()
    {
        // The Player root holds the control scripts. Fish holds the view, the collision script and
        // the trigger collider, and carries the Player tag. Pivot, Animation and ShadowPivot are
        // the visual tree handed to the view.
        GameObject root = Make("Player", m_prefabs);
        GameObject fish = Make("Fish", root.transform);
        fish.tag = "Player";
        GameObject pivot = Make("Pivot", fish.transform);
        GameObject animGo = Make("Animation", pivot.transform);
        GameObject idle = Make("Idle", animGo.transform);
        Make("Inflated", animGo.transform);
        GameObject shadowPivot = Make("ShadowPivot", fish.transform);
        GameObject shadow = Make("Shadow", shadowPivot.transform);

        PlayerController pc = Add<PlayerController>(root);
        PlayerViewcontroller view = Add<PlayerViewcontroller>(fish);
        PlayerAnimationController pa = Add<PlayerAnimationController>(animGo, a => {
            a.m_view = view; a.m_fansSound = Clip("fans"); a.m_initFallingSound = Clip("initfalling"); a.m_idleObject = idle;
        });
        Add<PlayerCollisionDetectionController>(fish, d => d.m_mainController = pc);
        // The starting radius of 0.3 equals m_colliderDeflateSize below; 0.45 is the inflated
        // size.
        CircleCollider2D col = Add<CircleCollider2D>(fish, c => { c.isTrigger = true; c.radius = 0.3f; });
        // Three events share the Start trigger and fire 0.2, 0.8 and 1.2 s after it. Inflate and
        // Deflate each call their notify method 0.3 s in, and DeflateOvertime calls notifyDeflated
        // after 0.5 s.
        Animator animator = Anim(animGo,
            ("Start", 0.2f, "notifyInitFallingDownSound"), ("Start", 0.8f, "notifyFansSound"), ("Start", 1.2f, "notifyEndInitAnimation"),
            ("Inflate", 0.3f, "notifyInflated"), ("Deflate", 0.3f, "notifyDeflated"), ("DeflateOvertime", 0.5f, "notifyDeflated"));
        // The view and pc point at each other, so both components are created first and linked
        // afterwards, once the collider and animator also exist.
        view.m_mainController = pc; view.m_animationController = pa; view.m_collider = col;
        view.m_colliderInflatePosition = Vector2.zero; view.m_colliderDeflatePosition = Vector2.zero;
        view.m_colliderInflateSize = 0.45f; view.m_colliderDeflateSize = 0.3f;
        view.m_pivot = pivot; view.m_animator = animator; view.m_shadow = shadow; view.m_shadowPivot = shadowPivot;
        view.m_maxViewSpeed = 8; view.m_orientationPointMaxDistance = new Vector2(2, -2); view.m_resetOrientationFactor = 4;
        view.m_endGameRelativeDistance = -2;

        pc.m_view = view; pc.m_player = fish; pc.m_initPosition = Make("InitPosition", root.transform).transform;
        pc.m_input = Add<InputController>(root);
        // Only vertical swipes count: horizontal movement is discarded (m_freezeX false).
        pc.m_jostick = Add<JostickController>(root, j => {
            j.m_deathZone = 0.2f; j.m_dpadMinDistance = 0.5f; j.m_limitDistance = 1; j.m_freezeX = false; j.m_freezeY = true;
        });
        // These are (x, y) vectors with y negative for falling: slow is 4 across and 2 down, fast
        // is 8 across and 6 down.
        pc.m_slowSpeed = new Vector2(4, -2); pc.m_fastSpeed = new Vector2(8, -6);
        // Full sideways speed from 1 unit off the touch (0.2 of the 5-unit track), proportional below.
        pc.m_speedCurveX = Curve(0, 0, 0.2f, 1, 1, 1);
        pc.m_speedCurveY = Curve(0, 0, 1, 1);
        // A vine's upward kick dies within one frame, so a straight fall bounces and goes on through.
        pc.m_brakeCurveY = Curve(0, 0, 0.98f, 0, 1, 1);
        pc.m_timeToMaxSpeed = 1; pc.m_timeToBrake = 2.5f; pc.m_incrementBounceFactor = 0.25f; pc.m_timeStopped = 1;
        // Clip("move", 0.2f) makes a 0.2 s clip, 1600 samples at 8000 Hz.
        pc.m_moveSound = Clip("move", 0.2f); pc.m_speedUpSound = Clip("speedup"); pc.m_inflateSound = Clip("inflate"); pc.m_deflateSound = Clip("deflate");
        return root;
    }

    /// <summary>Obstacle prefabs in the order macaw, cloud, rock1, rock2, rock3, vines, tiki mask.</summary>
    GameObject[] BuildObstaclePrefabs()
    {
        GameObject macaw = Make("Macaw", m_prefabs);
        MacawObstacle m = Add<MacawObstacle>(macaw, o => {
            o.m_animator = Anim(macaw); o.m_fishCaughtSpeed = new Vector2(2, 1); o.m_timeToFishCaughtAnim = 0.5f; o.m_timeToEndFishCaughtAnim = 1;
            o.m_macawSound = Clip("macaw"); o.m_minDistanceToPlaySound = 8; o.m_crashSound = Clip("macawcrash");
        });
        // The macaw and the tiki mask take their collider on a forwarding child, because they pass
        // an obstacle to Trigger. The cloud and the rocks pass null, so they carry the collider
        // themselves.
        Trigger(macaw, "Macaw", 0.4f, m);

        GameObject cloud = Make("Cloud", m_prefabs);
        Add<CloudObstacle>(cloud, o => {
            o.m_animator = Anim(cloud, ("PlayerCollision", 1f, "notifyEndAnimation"));
            o.m_timeToEndElectrocution = 1; o.m_electrocutedFishObject = Make("ElectrocutedFish", cloud.transform);
            o.m_fallingFishObject = Make("FallingFish", cloud.transform); o.m_cloudObject = Make("CloudBody", cloud.transform);
            o.m_cloudSound = Clip("cloud"); o.m_minDistanceToPlaySound = 8; o.m_electrocutedSound = Clip("electrocuted");
        });
        Trigger(cloud, "Cloud", 0.5f, null);

        GameObject[] rocks = new GameObject[3];
        // radius[i] belongs to Rock(i + 1): Rock2 is 0.5 and Rock1 and Rock3 are 0.6.
        float[] radius = { 0.6f, 0.5f, 0.6f };
        for (int i = 0; i < 3; i++) {
            // rock is declared inside the loop, so each closure captures its own object. The init
            // lambda also runs at once inside Add, before the next iteration.
            GameObject rock = rocks[i] = Make("Rock" + (i + 1), m_prefabs);
            Add<RockObstacle>(rock, o => {
                o.m_animator = Anim(rock, ("Hit", 1f, "notifyEndAnimation"));
                o.m_smashObject = Make("Smash", rock.transform); o.m_smashFishObject = Make("SmashFish", rock.transform);
                o.m_fallingFishObject = Make("FallingFish", rock.transform); o.m_waterEffects = Make("Water", rock.transform);
                o.m_crashSound = Clip("rockcrash");
            });
            Trigger(rock, "Rock", radius[i], null);
        }

        GameObject vines = Make("Vines", m_prefabs);
        Add<VineObstacle>(vines, o => { o.m_animator = Anim(vines); o.m_hitSound = Clip("vines"); });
        vines.tag = "Vines";
        // A box 3.2 wide centred on its marker: at x 0 in Level0 it spans -1.6 to 1.6, across the
        // straight fall.
        Add<BoxCollider2D>(vines, b => { b.isTrigger = true; b.size = new Vector2(3.2f, 0.4f); });

        GameObject tiki = Make("TikiMask", m_prefabs);
        TikiMaskObstacle t = Add<TikiMaskObstacle>(tiki, o => {
            o.m_animator = Anim(tiki, ("Hit", 1f, "notifyEndAnimation"));
            o.m_tikiNormal = Make("Normal", tiki.transform); o.m_tikiMad = Make("Mad", tiki.transform);
            o.m_smashObject = Make("Smash", tiki.transform); o.m_smashFishObject = Make("SmashFish", tiki.transform);
            o.m_fallingFishObject = Make("FallingFish", tiki.transform); o.m_waterEffects = Make("Water", tiki.transform);
            o.m_timeWhileFalling = 1; o.m_openSound = Clip("tikiopen"); o.m_closeSound = Clip("tikiclose");
            o.m_minDistanceToPlaySound = 8; o.m_crashSound = Clip("tikicrash");
        });
        Trigger(tiki, "TikiMask", 0.5f, t);
        // This order fixes the obstacles[] indices used in Create.
        return new[] { macaw, cloud, rocks[0], rocks[1], rocks[2], vines, tiki };
    }

    /// <summary>A circle trigger tagged for the player: on the obstacle itself, or on a child that forwards hits.</summary>
    static void Trigger(GameObject obstacle, string tag, float radius, LevelObstacle forwardTo)
    {
        // With no forwarder the obstacle itself is tagged and given the collider. Otherwise a new
        // child named Collider is tagged and given the collider, and its notifier points at the
        // obstacle.
        GameObject go = obstacle;
        if (forwardTo != null) {
            go = Make("Collider", obstacle.transform);
            Add<LevelObstacleCollisionNotifier>(go, n => n.obstacle = forwardTo);
        }
        // In both cases the tag and the collider land on the same object.
        go.tag = tag;
        Add<CircleCollider2D>(go, c => { c.isTrigger = true; c.radius = radius; });
    }

    // Level 0: the straight fall (x = 0) meets only the vines, which bounce and let it through.
    GameObject BuildLevel0() => Level("Level0", 40,
        (LevelObstacleMarker.Type.ROCK1, -1.9f, -10, 0, 0, 0),
        (LevelObstacleMarker.Type.CLOUD, -1.8f, -15, 1, -2.6f, -1.1f),
        (LevelObstacleMarker.Type.VINES, 0, -20, 0, 0, 0),
        (LevelObstacleMarker.Type.TIKIMASK, 1.9f, -27, 1.5f, 0, 0),
        (LevelObstacleMarker.Type.ROCK2, 1.9f, -33, 0, 0, 0));

    // Level 1: a rock in the straight path; the right side (x >= 1) is clear all the way down.
    GameObject BuildLevel1() => Level("Level1", 40,
        (LevelObstacleMarker.Type.ROCK3, 0, -8, 0, 0, 0),
        (LevelObstacleMarker.Type.MACAW, -1.5f, -14, 1.5f, -2.6f, -0.9f),
        (LevelObstacleMarker.Type.TIKIMASK, -1.5f, -20, 1.5f, 0, 0),
        (LevelObstacleMarker.Type.ROCK1, -1.2f, -26, 0, 0, 0),
        (LevelObstacleMarker.Type.ROCK2, -1.9f, -32, 0, 0, 0));

    /// <summary>
    /// Each mark is (type, x, y, speed, min, max): the marker's position inside the level, then its
    /// m_speed and its x range. For example, Level0's cloud sits at (-1.8, -15) with speed 1 and
    /// range -2.6 to -1.1.
    /// </summary>
    GameObject Level(string name, float length, params (LevelObstacleMarker.Type type, float x, float y, float speed, float min, float max)[] marks)
    {
        GameObject root = Make(name, m_prefabs);
        // End sits length units below the root: for 40, at y -40. EndTrigger is 0.5 lower, at
        // -40.5.
        GameObject end = Make("End", root.transform, 0, -length);
        // The player's notifyCollision(End) fires on this trigger, just below the level's end.
        GameObject endTrigger = Make("EndTrigger", end.transform, 0, -0.5f);
        endTrigger.tag = "End";
        // The trigger is 10 wide, so it covers the whole track from -2.5 to 2.5 wherever the
        // player crosses it.
        Add<BoxCollider2D>(endTrigger, b => { b.isTrigger = true; b.size = new Vector2(10, 1); });
        GameObject cascade = Make("Cascade", root.transform);
        // Side decoration: one 4-unit tile, stacked down to the level's end when the level first shows.
        GameObject decoration = Make("Decoration", root.transform);
        // The tile sits at x -2.9, just outside the track's left edge at -2.5. Its 4 by 4 pixel
        // sprite at 1 pixel per unit is 4 units across, matching the 4-unit tile.
        GameObject tile = Make("Leaves", decoration.transform, -2.9f, -2);
        Add<SpriteRenderer>(tile, r => r.sprite = Sprite.Create(Tex("leaves"), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 1));
        Add<TilingDecoration>(decoration, t => { t.firstElement = tile; t.m_lastPosition = end.transform; });
        Add<SpriteRenderer>(cascade);
        GameObject markers = Make("Markers", root.transform);
        foreach (var mk in marks)
            Add<LevelObstacleMarker>(Make(mk.type.ToString(), markers.transform, mk.x, mk.y), m => {
                m.type = mk.type; m.m_speed = mk.speed; m.m_minPositionX = mk.min; m.m_maxPositionX = mk.max;
            });
        Add<LevelController>(root, c => {
            // Init sits at the level root's origin; End, at y -length, is the end position.
            c.cascadeSpeed = 0.5f; c.m_markersParent = markers.transform; c.m_initGamePosition = Make("Init", root.transform).transform;
            c.m_endGamePosition = end.transform; c.m_cascade = cascade; c.m_cascadeInitPart = Make("CascadeTop", root.transform);
        });
        return root;
    }

    void BuildMenu()
    {
        GameObject menu = Make("Menu", Root.transform);
        // Menu is read inside the handler at click time. It is assigned only at the end of
        // BuildMenu, and reading it earlier would give null.
        Button("play", menu.transform, () => Menu.onClickPlay());
        GameObject panel = Make("TopPanel", menu.transform);
        GameObject connectInfo = Make("ConnectInfo", panel.transform);
        Label("ConnectInfoText", connectInfo.transform, "Connect to see your friends' results");
        GameObject board = Make("Board", panel.transform);
        GameObject scroll = Make("ScrollView", board.transform);
        // One row is kept as a prefab under the inactive prefabs node. Three live rows sit 60
        // units apart, at y 0, -60 and -120, matching m_itemSizeY 60 and m_minItemsCreation 3.
        GameObject rowPrefab = Row("Row", m_prefabs, 0);
        List<TopPanelItemController> rows = new List<TopPanelItemController>();
        for (int i = 0; i < 3; i++) rows.Add(Row("Row" + i, scroll.transform, -60 * i).GetComponent<TopPanelItemController>());

        GameObject selectorGo = Make("TrackSelector", panel.transform);
        TopPanelTrackSelector selector = Add<TopPanelTrackSelector>(selectorGo, s => {
            s.m_inputController = Add<InputController>(selectorGo);
            s.m_levelSprite = Add<UISprite>(Make("TrackSprite", selectorGo.transform));
            s.m_levelSprites = new[] { Spr("track0"), Spr("track1") };
            s.m_levelLabels = Label("TrackName", selectorGo.transform);
        });
        Button("left", selectorGo.transform, () => selector.onClickLeftButton());
        Button("right", selectorGo.transform, () => selector.onClickRightButton());

        TopPanel = Add<TopPanelController>(panel, c => {
            c.m_trackSelector = selector; c.m_connectInfoPanel = connectInfo; c.m_topPanel = board; c.topPanelItems = rows;
            c.m_scrollView = scroll; c.m_topPanelItemPrefab = rowPrefab; c.m_minItemsCreation = 3; c.m_itemOffSetY = 0; c.m_itemSizeY = 60;
        });
        // The two objects are linked both ways: the selector is created first for TopPanel's
        // field, then given TopPanel back.
        selector.m_mainPanel = TopPanel;

        // connect is declared null first so the button's lambda can capture it. It is read only on
        // a click, after the TopPanelButton is added below.
        TopPanelButton connect = null;
        UIButton connectButton = Button("connect", menu.transform, () => connect.onClickButton());
        connect = Add<TopPanelButton>(connectButton.gameObject, c => {
            c.m_label = Label("ConnectLabel", connectButton.transform); c.m_button = connectButton;
            c.m_connectString = "Connect"; c.m_inviteFriendsString = "Invite friends"; c.m_minClickTime = 0.5f;
        });

        GameObject state = Make("NetworkState", menu.transform);
        GameObject indicator = Make("Indicator", state.transform);
        indicator.SetActive(false);
        Add<TopPanelNetworkStateController>(state, c => {
            c.m_networkStateIndicator = indicator; c.m_indicatorSprite = Add<UISprite>(Make("StateSprite", indicator.transform));
            c.m_indicatorLabel = Label("StateLabel", indicator.transform);
            c.m_updatedStateText = "Updated"; c.m_updatingStateText = "Updating..."; c.m_offlineStateText = "Offline";
            c.m_updatedStateSprite = Spr("updated"); c.m_updatingStateSprite = Spr("updating"); c.m_offlineStateSprite = Spr("offline");
        });
        Menu = Add<MenuController>(menu, c => c.m_topPanel = TopPanel);
    }

    GameObject Row(string name, Transform parent, float y)
    {
        // Rank, Name and Value are direct children of the row, so Commands.Screen prints them with
        // the row's name as prefix, as in Row0/Name.
        GameObject row = Make(name, parent, 0, y);
        Add<TopPanelItemController>(row, c => {
            c.m_backgroundSprite = Add<UISprite>(Make("Background", row.transform));
            c.m_image = Add<UITexture>(Make("Avatar", row.transform));
            c.m_rank = Label("Rank", row.transform); c.m_name = Label("Name", row.transform); c.m_value = Label("Value", row.transform);
            c.m_normalTextureBackground = Spr("row"); c.m_playerTextureBackground = Spr("row_player");
            c.m_maxNameChars = 8; c.m_maxNameCharsReplaceString = "...";
        });
        return row;
    }

    T Pop<T>(string name, Transform parent) where T : PopUp
    {
        GameObject go = Make(name, parent);
        // The panel starts 1000 units down, the same as m_hideEndPosition, so each pop-up is built
        // already at its hidden place.
        GameObject panel = Make("Panel", go.transform, 0, -1000);
        GameObject background = Make("Background", go.transform);
        Add<UISprite>(background);
        T p = Add<T>(go, c => {
            // Show and hide both take 0.3 s along the straight curve from (0,0) to (1,1). The
            // background alpha is 0.7 when shown and 0 when hidden.
            c.m_panel = panel; c.m_background = background; c.m_showDuration = c.m_hideDuration = 0.3f;
            c.m_showCurve = c.m_hideCurve = Curve(0, 0, 1, 1); c.m_showEndPosition = Vector3.zero;
            c.m_hideEndPosition = new Vector3(0, -1000, 0); c.m_showAlpha = 0.7f; c.m_hideAlpha = 0;
            c.m_showSound = Clip("popup"); c.m_hideSound = Clip("popdown");
        });
        // Indexer assignment means a repeated name replaces the earlier entry instead of throwing.
        PopUps[name] = p;
        return p;
    }

    UIButton Button(string name, Transform parent, Action handler)
    {
        UIButton b = Add<UIButton>(Make(name, parent));
        // A second button with the same name replaces the first in the map, but the earlier object
        // stays in the scene.
        Buttons[name] = (b, handler);
        return b;
    }

    /// <summary>
    /// Text defaults to empty, and Commands.Screen lists no label whose text is empty.
    /// </summary>
    static UILabel Label(string name, Transform parent, string text = "") => Add<UILabel>(Make(name, parent), l => l.text = text);

    /// <summary>An animator and what its clips send: (trigger, seconds after it, method on this object).</summary>
    static Animator Anim(GameObject go, params (string trigger, float seconds, string method)[] events)
    {
        Animator a = Add<Animator>(go);
        // Several events may share one trigger, each with its own delay, as the player's Start
        // events do.
        foreach (var e in events) a.AddEvent(e.trigger, e.seconds, e.method);
        return a;
    }

    public static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // With a null parent the object stays at the top level. The position is always local to
        // the parent.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        // Returns the component, so calls nest, as in Add<UITexture>(Make(...)).
        T c = go.AddComponent<T>();
        if (init != null) init(c);
        return c;
    }

    /// <summary>Curve through (time, value) pairs, straight between keys.</summary>
    static AnimationCurve Curve(params float[] tv)
    {
        // Values are read in pairs: (0, 0, 0.2, 1, 1, 1) gives keys (0,0), (0.2,1) and (1,1). An
        // odd last value is dropped by the integer division.
        Keyframe[] keys = new Keyframe[tv.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
        return new AnimationCurve(keys);
    }

    /// <summary>A blank clip of that many seconds, one per name.</summary>
    AudioClip Clip(string name, float seconds = 0.5f)
    {
        // The first call for a name sets its length; later calls with another seconds value get
        // the cached clip. The length is seconds × 8000 mono samples at 8000 Hz, so 0.5 s gives
        // 4000 samples and 20 s gives 160000.
        if (!m_clips.TryGetValue(name, out AudioClip clip))
            m_clips[name] = clip = AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
        return clip;
    }

    Sprite Spr(string name)
    {
        // Sprites are cached the same way as clips, each over a new 4 by 4 texture of the same
        // name. They use the default pixels per unit, unlike the leaves tile in Level, which
        // passes 1.
        if (!m_sprites.TryGetValue(name, out Sprite s)) {
            s = m_sprites[name] = Sprite.Create(Tex(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
        }
        return s;
    }

    /// <summary>
    /// Not cached: each call makes a new 4 by 4 texture.
    /// </summary>
    static Texture2D Tex(string name) => new Texture2D(4, 4) { name = name };
}
