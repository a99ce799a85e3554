using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One run of the start per job (DESIGN.md "Jobs"), through the scene and commands the program uses.
public class GameJobTests
{
    static PlayerController Player => LevelObstacle.m_player;

    // Jobs 1 and 14: a straight fall on track 0 passes the vines (they bounce), wins, and shows the
    // time with 100 %; sounds, the time label's copy, the mini-map and the side tiles run with it.
    [Fact]
    public void Level0StraightFallWinsWithSecondsAndFullPercentage()
    {
        var g = new TestGame(null);
        g.Play(0);
        float up = 0;
        for (int i = 0; i < 450 && !g.Screen().Contains("open: results"); i++) {
            g.C.Frame();
            up = Mathf.Max(up, Player.getSpeed().y);
        }
        string s = g.Screen();
        Assert.Contains("message: win", s);
        Assert.Contains("Percentage: 100.00 %", s);
        Assert.Contains("LevelName: Waterfall", s);
        Assert.Matches("Result: 6[.,]\\d+\"", s);
        DataItem result = GameController.instance.getResult();
        Assert.Equal(100f, result.get<float>(PuffDivingGameController.PERCENTAGE_KEY));
        Assert.InRange(result.get<float>(PuffDivingGameController.SECONDS_KEY), 6f, 8f);
        Assert.True(up > 0, "the vines bounce the player upward");
        // Job 14 in the scene: SoundController, CloneUILabelText, UIViewport, TilingDecoration.
        string output = g.Output.ToString();
        Assert.Contains("[sound] countdown", output);
        Assert.Matches("(?s)\\[sound\\] cloud.*\\[sound\\] vines.*\\[sound\\] tikiopen", output);
        Assert.Contains("[sound] win", output);
        Assert.Contains("TimeShadow: " + ((PuffDivingGameGuiController)GameGUIController.instance).m_time.text, s);
        Assert.NotEqual(new Rect(0, 0, 1, 1), g.Scene.Root.GetComponentsInChildren<UIViewport>(true)[0].camera.rect);
        Assert.Contains(g.Scene.Root.GetComponentsInChildren<TilingDecoration>(true), t => t.transform.childCount > 1);

        // Again with long frames once the end is reached: a step past the end point still wins.
        g.C.Run("wait 1");
        g.C.Click("retry");
        bool played = false;
        for (int i = 0; i < 450 && !(played && !Player.isPlaying()); i++) {
            g.C.Frame();
            played |= Player.isPlaying();
        }
        for (int i = 0; i < 100 && !g.Screen().Contains("open: results"); i++) EngineHost.Step(0.14f);
        Assert.Contains("message: win", g.Screen());
    }

    // Job 2: holding a touch far right steers around track 1's rock, up to the side limit; a
    // swipe up puffs up (slow), and the player deflates on its own back to fast.
    [Fact]
    public void SteeringAroundTheRockWinsAndInflateDeflatesByItself()
    {
        var g = new TestGame(null);
        g.Play(1);
        g.C.Run("touch 470 600");   // world x 2.875, past the 2.5 limit
        g.C.Run("wait 6");
        Assert.Equal(2.5f, Player.getPosition().x, 3);
        g.C.Run("swipe up");
        Assert.Equal(PlayerController.Mode.SLOW, Player.getMode());
        float slowSpeed = Player.getSpeed().y;
        g.C.Run("wait 4");
        Assert.Equal(PlayerController.Mode.FAST, Player.getMode());
        Assert.True(slowSpeed > Player.getSpeed().y, "slow falls slower than fast");
        g.C.Run("wait 8");
        Assert.Contains("message: win", g.Screen());
    }

    // Job 3: straight down track 1 hits the rock: lose, and the result is a percentage only.
    [Fact]
    public void Level1StraightHitsTheRockAndLosesWithPercentageOnly()
    {
        var g = new TestGame(null);
        g.Play(1);
        g.C.Run("wait 15");
        string s = g.Screen();
        Assert.Contains("message: lose", s);
        Assert.Contains("open: results", s);
        Assert.Matches("Result: \\d+[.,]\\d+ %", s);
        Assert.False(GameController.instance.getResult().hasKey(PuffDivingGameController.SECONDS_KEY));
        Assert.InRange(GameController.instance.getResult().get<float>(PuffDivingGameController.PERCENTAGE_KEY), 1f, 99f);
    }

    // Jobs 4 and 12: retry plays the same track again, a better result becomes the best and a
    // worse one does not, the third game brings the interstitial, menu goes back; the best and
    // the games played survive a restart.
    [Fact]
    public void ResultsKeepTheBestAcrossRestartsRetryAndMenuWork()
    {
        var g = new TestGame(null);
        g.Play(1);
        g.C.Run("wait 15");
        Assert.Matches("BestResult: \\d+[.,]\\d+ %", g.Screen());
        Assert.Equal("clicked retry", g.C.Click("retry"));
        g.C.Run("touch 400 600");   // around track 1's rock: a win
        g.C.Run("wait 15");
        string best = g.Screen().Split('\n').First(l => l.StartsWith("BestResult: "));
        Assert.Contains("message: win", g.Screen());
        Assert.Contains("LevelName: Canyon", g.Screen());
        Assert.EndsWith("\"", best);
        Assert.DoesNotContain("[ads] interstitial shown", g.Output.ToString());
        g.C.Click("retry");
        g.C.Run("release");
        g.C.Run("wait 15");
        string s = g.Screen();
        Assert.Contains("message: lose", s);
        Assert.Contains(best, s);
        Assert.Contains("[ads] interstitial shown", g.Output.ToString());
        Assert.Equal("clicked menu", g.C.Click("menu"));
        g.C.Run("wait 1");
        Assert.Contains("buttons: play connect", g.Screen());

        g.Restart();
        Assert.Equal(3, DataController.instance.getGamesPlayedCount());
        Assert.Equal(best.Substring(12), DataController.instance.getBestResult(1).getValueString());
    }

    // Job 5: how-to-play opens the first time a track starts and pauses the game until closed,
    // opens again from the GUI button, and not on a later start.
    [Fact]
    public void HowToPlayPausesTheFirstGameUntilClosedAndOpensFromItsButton()
    {
        var g = new TestGame(null);
        g.C.Click("play");
        g.C.Run("wait 5");
        Assert.Contains("open: howtoplay", g.Screen());
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Time: 0.000 S", g.Screen());
        g.C.Click("closehowtoplay");
        g.C.Run("wait 5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("open: none", g.Screen());
        Assert.DoesNotContain("Time: 0.000 S", g.Screen());
        Assert.Equal("clicked howtoplay", g.C.Click("howtoplay"));
        g.C.Run("wait 0.5");
        Assert.Contains("open: howtoplay", g.Screen());
        Assert.Equal(0f, Time.timeScale);

        g.Restart();
        g.C.Click("play");
        g.C.Run("wait 0.5");
        Assert.Contains("open: none", g.Screen());
    }

    // Jobs 6 and 11: the connect button signs in (Facebook, then the game server) and then
    // invites friends; a later start signs in by itself; the indicator shows the state.
    [Fact]
    public void ConnectSignsInThenInvitesAndALaterStartSignsInByItself()
    {
        using var server = new TestServer();
        var g = new TestGame("1001", server);
        Assert.DoesNotContain("StateLabel", g.Screen());
        g.SignIn();
        Assert.True(g.Until(() => g.Screen().Contains("ConnectLabel: Invite friends")));
        Assert.Contains(server.Lines, l => l.StartsWith("[api] 418 FacebookOAuthConnect fb1001"));
        Assert.Contains(server.Lines, l => l.StartsWith("[room] join fb1001"));
        Assert.Equal("clicked connect", g.C.Click("connect"));
        Assert.Contains("[facebook] app request from 1001: Come and dive with me!", g.Output.ToString());

        g.Restart();
        Assert.True(g.Until(() => DataController.instance.isLogged() && DataController.instance.isConnected()));
    }

    // Job 7: a best made offline waits, goes up after sign-in; a new best made signed in goes up at
    // once, and waits when the server cannot be reached.
    [Fact]
    public void BestsAreUploadedAtOnceOrAfterSignInWhenMadeOffline()
    {
        using var server = new TestServer();
        var g = new TestGame("1001", server);
        g.Play(0);
        g.C.Run("wait 15");
        Assert.DoesNotContain(server.Lines, l => l.Contains("saveLevelData"));
        g.C.Click("menu");
        g.C.Run("wait 1");
        g.SignIn();
        Assert.True(g.Until(() => server.Lines.Any(l => l.StartsWith("[room] saveLevelData fb1001 level 0: seconds=") && l.EndsWith("percentage=100"))));

        g.Play(1);
        g.C.Run("wait 15");
        Assert.True(g.Until(() => server.Lines.Any(l => l.StartsWith("[room] saveLevelData fb1001 level 1: percentage="))));

        // The server goes away while signed in: a new best whose stored one cannot be loaded waits.
        server.Dispose();
        var best = new DataItem();
        best.set(PuffDivingGameController.SECONDS_KEY, 1f);
        best.set(PuffDivingGameController.PERCENTAGE_KEY, 100f);
        DataController.instance.addResult(best, 0);
        Assert.True(g.Until(() => EncryptedPlayerPrefs.hasKey(DataController.MUSTSYNCHRONIZE_KEY + 0)));
    }

    // Jobs 8 and 13: a friend's result reaches another player's leaderboard with Facebook names,
    // cached in PlayersData.txt with the avatars; the own row is marked and its long name cut;
    // the track selector turns the board by buttons and swipes.
    [Fact]
    public void FriendsLeaderboardShowsNamesAvatarsAndTheOwnRowPerTrack()
    {
        using var server = new TestServer();
        var ana = new TestGame("1001", server);
        ana.SignIn();
        ana.Play(0);
        ana.C.Run("wait 15");
        Assert.True(ana.Until(() => server.Lines.Any(l => l.StartsWith("[room] saveLevelData fb1001 level 0"))));

        var bern = new TestGame("1002", server);
        bern.SignIn();
        Assert.Equal("clicked right", bern.C.Click("right"));
        bern.Play(1);
        bern.C.Run("wait 15");
        bern.C.Click("menu");
        Assert.True(bern.Until(() => bern.Screen().Contains("Row0/Name: Bernardi...")));
        Assert.Contains("TrackName: Canyon", bern.Screen());
        var row = bern.Scene.TopPanel.topPanelItems[0];
        Assert.Equal("row_player", row.m_backgroundSprite.spriteName);

        Assert.Equal("clicked left", bern.C.Click("left"));
        string s = bern.Screen();
        Assert.Contains("TrackName: Waterfall", s);
        Assert.Contains("Row0/Name: Ana", s);
        Assert.Matches("Row0/Value: 6[.,]\\d+\"", s);
        Assert.Equal("row", row.m_backgroundSprite.spriteName);
        Assert.Contains("Ana", File.ReadAllText(Path.Combine(bern.Dir, DataController.PLAYERSDATA_FILENAME)));
        Assert.True(bern.Until(() => Directory.GetFiles(Path.Combine(bern.Dir, "cache"), "*.png").Length > 0));
        Assert.NotSame(DataController.instance.defaultPlayerTexture, row.m_image.mainTexture);
        // Asked without a callback, for a player with a picture and one without.
        DataController.instance.getPlayerAvatarTexture(DataController.instance.getLevelPlayersData(0)["fb1001"]);
        DataController.instance.getPlayerAvatarTexture(new DataItem());
        Assert.DoesNotContain("NullReferenceException", bern.Output.ToString());
        bern.C.Run("swipe right");
        bern.C.Run("wait 0.1");
        Assert.Contains("TrackName: Canyon", bern.Screen());
    }

    // Jobs 9 and 10: the friend's device registers its push endpoint; beating the friend's place
    // opens the brag pop-up, and brag delivers a push to that very device, which logs it.
    [Fact]
    public void BeatingAFriendBragsByPushToTheFriendsRegisteredDevice()
    {
        using var server = new TestServer();
        var bern = new TestGame("1002", server);
        bern.SignIn();
        Assert.True(bern.Until(() => server.Lines.Any(l => l.StartsWith("[api] 216 NotificationsRegisterEndpoints fb1002"))));
        string device = server.Lines.First(l => l.StartsWith("[api] 216")).Split(' ').Last();
        bern.C.Click("right");
        bern.Play(1);
        bern.C.Run("wait 15");
        Assert.True(bern.Until(() => server.Lines.Any(l => l.StartsWith("[room] saveLevelData fb1002 level 1"))));

        var ana = new TestGame("1001", server);
        ana.SignIn();
        Assert.True(ana.Until(() => DataController.instance.getLevelPlayersData(1).ContainsKey("fb1002")));
        ana.C.Click("right");
        ana.Play(1);
        ana.C.Run("touch 400 600");
        ana.C.Run("wait 15");
        string s = ana.Screen();
        Assert.Contains("open: results brag", s);
        Assert.Contains("DownName: Bernardina", s);
        Assert.Equal("clicked brag", ana.C.Click("brag"));
        Assert.True(ana.Until(() => server.Lines.Any(l => l.StartsWith("[push] to fb1002 via google-cloud-messaging device " + device + " :"))));
        bern.Restart();
        Assert.True(bern.Until(() => bern.Output.ToString().Contains("NOTIFICATION:\ntitle:Diving\nsubtitle:Ana has beaten your best dive!\n")), "the friend's device logs the brag");
    }
}
