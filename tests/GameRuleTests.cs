using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, grouped by part.
public class ResultRuleTests
{
    static DataItem Result(float? seconds, float? percentage)
    {
        var r = new DataItem();
        if (seconds != null) r.set(PuffDivingGameController.SECONDS_KEY, seconds.Value);
        if (percentage != null) r.set(PuffDivingGameController.PERCENTAGE_KEY, percentage.Value);
        return r;
    }

    // The comparer and text PuffDivingGameController.load installs: completed beats uncompleted,
    // fewer seconds beat more, more percentage beats less, anything beats nothing.
    [Fact]
    public void ComparerRanksCompletedThenFewerSecondsThenMorePercentage()
    {
        new TestGame(null);
        Assert.True(Result(12.5f, 100).compareTo(Result(14, 100)) > 0);
        Assert.True(Result(14, 100).compareTo(Result(12.5f, 100)) < 0);
        Assert.True(Result(30, 100).compareTo(Result(null, 99)) > 0);
        Assert.True(Result(null, 99).compareTo(Result(30, 100)) < 0);
        Assert.True(Result(null, 80).compareTo(Result(null, 50)) > 0);
        Assert.True(Result(null, 1).compareTo(Result(null, null)) > 0);
        Assert.True(Result(null, null).compareTo(Result(null, 1)) < 0);
        Assert.Equal(0, Result(null, null).compareTo(Result(null, null)));

        Assert.Matches("^12[.,]500\"$", Result(12.5f, 100).getValueString());
        Assert.Equal("0.000\"", Result(-1, 100).getValueString());
        Assert.Matches("^42[.,]50 %$", Result(null, 42.5f).getValueString());
        Assert.Equal("0.00 %", Result(null, 0).getValueString());
        Assert.Equal("", Result(null, null).getValueString());
    }

    // A best of each stored type (int, float, bool, string) comes back typed after a restart, and
    // the prefs file holds neither the keys nor the values as plain text.
    [Fact]
    public void BestResultOfEveryTypeSurvivesRestartEncrypted()
    {
        var g = new TestGame(null);
        var best = new DataItem();
        best.set("points", 1234567);
        best.set("seconds", 6.25f);
        best.set("done", true);
        best.set("who", "Zacarias");
        DataController.instance.setBestResult(best, 1);

        g.Restart();
        DataItem back = DataController.instance.getBestResult(1);
        Assert.Equal(1234567, back.get<int>("points"));
        Assert.Equal(6.25f, back.get<float>("seconds"));
        Assert.True(back.get<bool>("done"));
        Assert.Equal("Zacarias", back.get<string>("who"));
        Assert.Empty(DataController.instance.getBestResult(0).getDictionary());
        string prefs = string.Concat(Directory.GetFiles(g.Dir).Select(File.ReadAllText));
        foreach (string plain in new[] { "BESTRESULT", "points", "1234567", "6.25", "Zacarias" })
            Assert.DoesNotContain(plain, prefs);
    }

    // A cached leaderboard saved with fewer tracks than the game has loads, the other tracks empty.
    [Fact]
    public void PlayersFileWithFewerTracksLoadsTheOthersEmpty()
    {
        var g = new TestGame(null);
        File.WriteAllText(Path.Combine(g.Dir, DataController.PLAYERSDATA_FILENAME), "[{\"fb9\":{\"percentage_float\":50}}]");
        EncryptedPlayerPrefs.setInt(DataController.PLAYERSDATA_SAVED, 0);
        g.Restart();
        Assert.Equal(50f, DataController.instance.getLevelPlayersData(0)["fb9"].get<float>("percentage"));
        Assert.Empty(DataController.instance.getLevelPlayersData(1));
    }
}

public class NetworkRuleTests
{
    static YahooGamesNetworkController Ygn => MainNetworkController.instance.m_ygnController;

    static DataItem Result(params (string key, object value)[] fields)
    {
        var r = new DataItem();
        foreach (var f in fields) r.set(f.key, f.value);
        return r;
    }

    static void Send(TestGame g, int level, DataItem result)
    {
        bool? sent = null;
        Ygn.sendResult(level, result, ok => sent = ok);
        Assert.True(g.Until(() => sent != null));
        Assert.True(sent);
    }

    // A getPlayersData reply with two players on two levels is split per level and player, the
    // values keeping their types, level and playerId taken out.
    [Fact]
    public void PlayersDataReplyIsSplitPerLevelAndPlayer()
    {
        using var server = new TestServer();
        var ana = new TestGame("1001", server);
        ana.SignIn();
        Send(ana, 0, Result(("seconds", 7.5f), ("percentage", 100f)));
        Send(ana, 1, Result(("percentage", 40f)));
        var bern = new TestGame("1002", server);
        bern.SignIn();
        Send(bern, 1, Result(("percentage", 55f), ("tries", 3)));

        Dictionary<string, DataItem>[] data = null;
        Ygn.getAllPlayersData(new List<string> { "fb1001", "fb1002" }, new List<string>(), d => data = d);
        Assert.True(bern.Until(() => data != null));
        Assert.Equal(new[] { "fb1001" }, data[0].Keys);
        Assert.Equal(7.5f, data[0]["fb1001"].get<float>("seconds"));
        Assert.Equal(new[] { "fb1001", "fb1002" }, data[1].Keys.OrderBy(k => k));
        Assert.Equal(40f, data[1]["fb1001"].get<float>("percentage"));
        Assert.Equal(3, data[1]["fb1002"].get<int>("tries"));
        Assert.False(data[1]["fb1002"].hasKey(YahooGamesNetworkController.SERVER_LEVEL_KEY));
        Assert.False(data[1]["fb1002"].hasKey(YahooGamesNetworkController.SERVER_PLAYERID_KEY));
    }

    // On a second device the server's better best becomes the local best (not sent back), and a
    // worse result is not uploaded over it.
    [Fact]
    public void ServerBestWinsOverAWorseResultOnASecondDevice()
    {
        using var server = new TestServer();
        var phone = new TestGame("1001", server);
        phone.SignIn();
        Send(phone, 0, Result(("seconds", 6f), ("percentage", 100f)));

        var tablet = new TestGame("1001", server);
        tablet.SignIn();
        Assert.True(tablet.Until(() => DataController.instance.getBestResult(0).hasKey("seconds")));
        Assert.Equal(6f, DataController.instance.getBestResult(0).get<float>("seconds"));
        Send(tablet, 0, Result(("seconds", 9f), ("percentage", 100f)));
        tablet.C.Run("wait 1");
        Assert.Single(server.Lines, l => l.StartsWith("[room] saveLevelData"));
    }
}

public class InputRuleTests
{
    static T Make<T>() where T : Component
    {
        EngineHost.Clear();
        return Scene.Add<T>(Scene.Make("input", null));
    }

    static void Drag(Vector2 from, Vector2 to, float heldSeconds)
    {
        EngineHost.Touch(from, TouchPhase.Began);
        EngineHost.Step(0.02f);
        EngineHost.Touch(to, TouchPhase.Moved);
        EngineHost.Step(heldSeconds);
        EngineHost.Touch(to, TouchPhase.Ended);
        EngineHost.Step(0.02f);
    }

    // A quick release is a swipe along the axis it moved most (up first on a diagonal); a slow or
    // too short one is none; a swipe is read once.
    [Theory]
    [InlineData(0, 120, 0.1f, "UP")]
    [InlineData(100, 100, 0.1f, "UP")]
    [InlineData(30, -120, 0.1f, "DOWN")]
    [InlineData(120, -30, 0.1f, "RIGHT")]
    [InlineData(-120, 0, 0.1f, "LEFT")]
    [InlineData(0, 120, 0.6f, "")]
    [InlineData(0, 0.1f, 0.1f, "")]
    public void SwipeIsTheQuickReleasesMainAxis(float dx, float dy, float held, string expected)
    {
        var input = Make<InputController>();
        EngineHost.Step(0.02f);
        Drag(new Vector2(200, 200), new Vector2(200 + dx, 200 + dy), held);
        string got = (input.swipeUp() ? "UP" : "") + (input.swipeDown() ? "DOWN" : "") + (input.swipeRight() ? "RIGHT" : "") + (input.swipeLeft() ? "LEFT" : "");
        Assert.Equal(expected, got);
        Assert.False(input.swipeUp() || input.swipeDown() || input.swipeRight() || input.swipeLeft());
    }

    // The stick's d-pad sectors from the angle of the push (overlapping by 30 degrees), nothing
    // inside the dead zone or short of the d-pad distance, axes clamped to the limit.
    [Theory]
    [InlineData(100, 0, "right", 1, 0)]
    [InlineData(70, 70, "up right", 0.7f, 0.7f)]
    [InlineData(0, 200, "up", 0, 1)]
    [InlineData(-100, -10, "left", -1, -0.1f)]
    [InlineData(-100, -70, "down left", -1, -0.7f)]
    [InlineData(15, 0, "", 0.15f, 0)]
    [InlineData(5, 0, "", 0, 0)]
    public void StickSectorsFollowTheAngle(float dx, float dy, string expected, float x, float y)
    {
        var stick = Make<JostickController>();
        stick.m_useScreenPixelUnit = true;
        stick.m_deathZone = 10; stick.m_dpadMinDistance = 20; stick.m_limitDistance = 100;
        stick.m_freezeX = stick.m_freezeY = true;
        EngineHost.Touch(new Vector2(200, 200), TouchPhase.Began);
        EngineHost.Step(0.02f);
        EngineHost.Touch(new Vector2(200 + dx, 200 + dy), TouchPhase.Moved);
        EngineHost.Step(0.02f);
        string got = string.Join(" ", new[] { stick.up() ? "up" : null, stick.down() ? "down" : null,
            stick.right() ? "right" : null, stick.left() ? "left" : null }.Where(d => d != null));
        Assert.Equal(expected, got);
        Assert.Equal(x, stick.getXAxis(), 3);
        Assert.Equal(y, stick.getYAxis(), 3);
    }

    // Job 14: the test script logs each push the stick reads.
    [Fact]
    public void TestScriptLogsStickPushes()
    {
        var stick = Make<JostickController>();
        stick.m_useScreenPixelUnit = true; stick.m_limitDistance = 100; stick.m_freezeX = stick.m_freezeY = true;
        Scene.Add<TestScript>(stick.gameObject, t => t.m_jostick = stick);
        var output = new StringWriter();
        Console.SetOut(output);
        Drag(new Vector2(200, 200), new Vector2(200, 100), 0.02f);
        Assert.Equal("Down", output.ToString().Trim());
    }
}

public class ObstacleRuleTests
{
    // Clouds and macaws moving left bounce back inside the left limit, also a positive one.
    [Fact]
    public void CloudsAndMacawsBounceInsideAPositiveLeftLimit()
    {
        var g = new TestGame(null);
        g.Play(0);
        var marker = Scene.Add<LevelObstacleMarker>(Scene.Make("marker", null, 1.02f), m => {
            m.m_speed = -1; m.m_minPositionX = 1; m.m_maxPositionX = 3; });
        EngineHost.Step(0.1f);
        foreach (LevelObstacle o in new LevelObstacle[] { g.Scene.Root.GetComponentsInChildren<CloudObstacle>(true)[0],
            g.Scene.Root.GetComponentsInChildren<MacawObstacle>(true)[0] })
        {
            o.load(marker);
            o.tick();
            Assert.Equal(1.08f, o.transform.position.x, 4);
        }
    }
}

public class PopUpRuleTests
{
    // Show and hide are ignored while the pop-up's tween runs.
    [Fact]
    public void ShowAndHideAreIgnoredWhileTheTweenRuns()
    {
        var g = new TestGame(null);
        PopUp brag = g.Scene.PopUps["brag"];
        brag.show();
        brag.hide();
        g.C.Run("wait 0.5");
        Assert.True(brag.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, brag.m_panel.transform.localPosition);
        brag.hide();
        brag.show();
        g.C.Run("wait 0.5");
        Assert.False(brag.gameObject.activeSelf);
    }

    class ShowAgainWhenHidden : PopUp { public void Arm() { m_hideEndAction = show; } }

    // A show started by the hide-end action opens the pop-up again: its tween runs to the end.
    [Fact]
    public void AShowStartedWhenTheHideEndsOpensThePopUpAgain()
    {
        var g = new TestGame(null);
        var p = Scene.Add<ShowAgainWhenHidden>(Scene.Make("again", g.Scene.Root.transform), c => {
            c.m_panel = Scene.Make("panel", c.transform);
            c.m_background = Scene.Make("background", c.transform);
            Scene.Add<UISprite>(c.m_background);
            c.m_showDuration = c.m_hideDuration = 0.3f;
            c.m_hideEndPosition = new Vector3(0, -1000, 0);
        });
        p.Arm();
        p.hide();
        g.C.Run("wait 1");
        Assert.True(p.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, p.m_panel.transform.localPosition);
    }
}

// Job 14: utilities outside the scene.
public class UtilityTests
{
    // Positions along the polyline by the fraction of its length (waypoints 0,0 -> 3,0 -> 3,4).
    [Fact]
    public void PointsPathPositionsByFractionOfLength()
    {
        EngineHost.Clear();
        GameObject go = Scene.Make("path", null);
        go.SetActive(false);
        PointsPath path = Scene.Add<PointsPath>(go, p => p.m_wayPoints = new[] {
            Scene.Make("a", null, 0, 0), Scene.Make("b", null, 3, 0), Scene.Make("c", null, 3, 4) });
        go.SetActive(true);
        void At(float x, float y, Vector3 p) { Assert.Equal(x, p.x, 4); Assert.Equal(y, p.y, 4); }
        Assert.Equal(7f, path.getLength());
        At(3, 0.5f, path.getPathPosition(0.5f));
        At(1.75f, 0, path.getPathPosition(1.25f));
        GameObject obj = Scene.Make("obj", null);
        path.setObjectInPath(obj, 6f / 7f);
        At(3, 3, obj.transform.position);
        path.configureWayPoints(new[] { obj });   // fewer than two: refused, the path stays
        Assert.Equal(7f, path.getLength());
    }

    class Item : MonoBehaviour { }

    // The pool hands out an inactive instance again before making a new one, under its parent.
    [Fact]
    public void PoolReusesInactiveInstances()
    {
        EngineHost.Clear();
        GameObject prefab = Scene.Make("item", null);
        Scene.Add<Item>(prefab);
        Transform parent = Scene.Make("parent", null).transform;
        var pool = new Pool<Item>(prefab, parent);
        Item a = pool.getObjectFromPool(), b = pool.getObjectFromPool();
        Assert.NotSame(a, b);
        a.gameObject.SetActive(false);
        Assert.Same(a, pool.getObjectFromPool());
        Assert.Same(parent, a.transform.parent);
        pool.resetPool();
        Assert.False(b.gameObject.activeSelf);
        pool.deleteObjectsInPool();
        Assert.True(a == null);
    }

    // A paused loop's source taken over by playAtPoint or playDelayed plays that sound once.
    [Fact]
    public void ATakenOverLoopSourcePlaysOnce()
    {
        new TestGame(null);
        SoundController sound = SoundController.instance;
        foreach (Action<AudioClip> play in new Action<AudioClip>[] { c => sound.playAtPoint(c, Vector3.zero), c => sound.playDelayed(c, 0.1f) })
        {
            AudioClip loop = AudioClip.Create("loop", 800, 1, 8000, false), once = AudioClip.Create("once", 800, 1, 8000, false);
            sound.playLoop(loop);
            sound.pause(loop);
            play(once);
            EngineHost.Step(1f);
            Assert.DoesNotContain(sound.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
        }
    }

    [Fact]
    public void Md5IsLowerHexWithZeroPaddedBytesAndToAsciiReplacesOthers()
    {
        Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Utils.Cryptography.md5(""));
        Assert.Equal("0cc175b9c0f1b6a831c399e269772661", Utils.Cryptography.md5("a"));
        Assert.Equal("?and? 1", Utils.StringExtension.ToAscii("Ñandú 1"));
    }
}
