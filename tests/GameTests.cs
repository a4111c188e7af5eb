// What the game does, each driven from the virtual pad on the one running game, and the rules
// that it rests on. The tests run in the order of their names, the exit last; each starts from
// PRESS START on the Title screen, in the trial, with nobody signed in.
using I_Want_It;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;
using static GameFixture;

[TestCaseOrderer("ByName", "Tests")]
public class GameTests : IClassFixture<GameFixture>
{
    readonly GameFixture game;

    /// <summary>
    /// xUnit gives every test in this class the same GameFixture, so one running game carries its
    /// state from test to test; the constructor below undoes what earlier tests may have left
    /// behind.
    /// </summary>
    public GameTests(GameFixture game)
    {
        this.game = game;
        // Puts back what other tests change: the trial, the gamer signed in by the Unlock test, a
        // playing clip, a purchase, and the two media flags that Quiet and the Level tests set by
        // hand.
        game.Do(() =>
        {
            Guide.IsTrialMode = true;
            SignedInGamer.SignedInGamers.Gamers[0] = null;
            MediaPlayer.Stop();
            game.Set("I_Bought_The_Game", false);
            game.Set("mediaPlayerLoading", false);
            game.Set("mediaPlayerIsPlaying", false);
        });
        // A test may end with a message box still open, such as the quit prompt or the pad
        // message; B is pressed until none shows.
        while (game.Read(() => Guide.IsVisible))
            game.Press(B);
        if (State != state.Title)
            game.Do(() => game.Call("FadeTo", state.Title));
        Reach(state.Title);
        // Press_Start false means the menu is open, and B closes it back to PRESS START, as the
        // menu test checks.
        if (!game.Read(() => game.Get<bool>("Press_Start")))
            game.Press(B);
        game.Frames(2);
    }

    /// <summary>
    /// Selection and State wrap their reads in game.Read, but Idle and Browser touch fields
    /// directly, so they are only used inside Until, Read or Do.
    /// </summary>
    state State => game.Read(() => game.Get<state>("State"));
    /// <summary>
    /// Idle needs both the fade level and its target at zero and no error box showing, so Reach
    /// waits out a fade that is still running.
    /// </summary>
    bool Idle => game.Get<int>("Fade") == 0 && game.Get<int>("Fade_Target") == 0 && !game.Get<error>("Error").Show;
    int Selection => game.Read(() => game.Get<int>("Menu_Selection"));
    CameraState Browser => game.Get<CameraState>("MIROVIA");

    /// <summary>
    /// Start opens the menu on item 0 and Down wraps round, so an item number the current menu does
    /// not hold would keep this loop pressing forever; the full game has no item 4.
    /// </summary>
    void Open(int item)
    {
        game.Press(Start);
        while (Selection != item)
            game.Press(Down);
        game.Press(A);
    }

    void Reach(state screen) => game.Until(() => game.Get<state>("State") == screen && Idle);

    void Play()
    {
        Open(0);
        Reach(state.Play);
    }

    // Begs until the mother's win line has played and the good things are shown; gives each clip
    // heard, looked for on every frame, with the beg count it began at.
    List<string> BegUntilWon()
    {
        var heard = new List<string>();
        // Notes the clip playing now; true while none is loading or playing.
        bool Quiet()
        {
            // The key joins clip name and beg count, for example a name starting "snap" followed
            // by " after 5", so the same clip at a new count is a new entry.
            string song = MediaPlayer.State == MediaState.Playing ? MediaPlayer.Queue.ActiveSong.Name + " after " + game.Get<int>("Beg_Count") : null;
            // Quiet runs on many frames while one clip plays; only a change from the last entry is
            // added, so each clip is listed once.
            if (song != null && (heard.Count == 0 || heard[^1] != song))
                heard.Add(song);
            return !game.Get<bool>("mediaPlayerLoading") && !game.Get<bool>("mediaPlayerIsPlaying");
        }
        while (true)
        {
            game.Until(Quiet);
            // Play_Ding only becomes true once the win line has finished, because Quiet has to
            // hold before this check.
            if (game.Read(() => game.Get<bool>("Play_Ding")))
                return heard;
            // A stays down until a clip has started, so each hold counts as exactly one beg.
            game.Hold(A, true);
            game.Until(() => !Quiet());
            game.Do(() =>
            {
                // Quiet samples once more in the same step that lets A go, so the clip playing at
                // release is recorded.
                Quiet();
                game.Button(A, false);
            });
        }
    }

    [Fact]
    public void StartShowsUpsellThenSplashThenTitle()
    {
        Assert.Equal(new[] { "Load", "Splash", "Title" }, game.Seen.Select(s => s.State).Take(3));
        // Splash must last between 120 and 160 frames, counted from the frame numbers Seen
        // recorded for Splash and Title.
        Assert.InRange(game.Seen[2].Frame - game.Seen[1].Frame, 120, 160);
        // Every private Texture2D or SpriteFont field of Game1 must be filled after loading,
        // whatever its name.
        foreach (var field in typeof(Game1).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
        {
            if (field.FieldType == typeof(Texture2D) || field.FieldType == typeof(SpriteFont))
                Assert.True(field.GetValue(game.Game) != null, field.Name);
        }
        foreach (var loaded in new[] { "clipBoy", "clipMomSnap", "clipMomWin", "image_candy", "image_kid", "image_woman" })
            Assert.All(game.Get<Array>(loaded).Cast<object>(), Assert.NotNull);
        Assert.Equal("title", game.Get<Cue>("Music").Name);
        Assert.True(game.Get<bool>("Press_Start"));
    }

    [Fact]
    public void StartClaimsTheGameAndOpensTheMenu()
    {
        game.Press(Start);
        Assert.False(game.Read(() => game.Get<bool>("Press_Start")));
        // Pressing Start on pad 0 makes it the primary pad, and the menu always opens on item 0.
        Assert.Equal(0, game.Read(() => game.Get<int>("Primary_Pad")));
        Assert.Equal(0, Selection);
    }

    [Fact]
    public void MenuMovesOneItemAPressAndBackReturns()
    {
        game.Press(Start);
        game.Press(Down);
        Assert.Equal(1, Selection);
        // Holding the stick at one end for ten frames moves the cursor only one item. The trace
        // goes 1 to 2 on the stick, back to 1 on the opposite end, then 0 on Up.
        game.Stick(LeftY, 32767);
        game.Frames(10);
        game.Stick(LeftY, 0);
        game.Frames(2);
        Assert.Equal(2, Selection);
        game.Stick(LeftY, -32768);
        game.Frames(2);
        game.Stick(LeftY, 0);
        game.Press(Up);
        Assert.Equal(0, Selection);

        // Back from the menu returns to PRESS START and, unlike Back on PRESS START in the last
        // test, does not end the program.
        game.Press(Back);
        Assert.True(game.Read(() => game.Get<bool>("Press_Start")));
        Assert.False(game.Ended.IsSet);
        game.Press(Start);
        game.Press(B);
        Assert.True(game.Read(() => game.Get<bool>("Press_Start")));
    }

    [Fact]
    public void MusicTogglesTheMusicCategory()
    {
        // The music check reads the private _volume array of AudioCategory, since element 0 is the
        // level the category was set to.
        var volume = typeof(AudioCategory).GetField("_volume", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Open(1);
        // Music starts on, so the first A turns it off with volume 0; the second A puts it back on
        // with volume 1. The constructor never resets Music_Is_On, so it has to end on.
        Assert.False(game.Read(() => game.Get<bool>("Music_Is_On")));
        Assert.Equal(0f, ((float[])volume.GetValue(game.Get<AudioCategory>("Volume")))[0]);
        game.Press(A);
        Assert.True(game.Read(() => game.Get<bool>("Music_Is_On")));
        Assert.Equal(1f, ((float[])volume.GetValue(game.Get<AudioCategory>("Volume")))[0]);
    }

    [Fact]
    public void BrowserSlidesZoomsAndReturns()
    {
        Open(2);
        Reach(state.MIROVIA);
        // The browser opens on cover 31; Right moves to 32, and the stick held toward the other
        // end for two frames brings it back to 31.
        Assert.Equal(31, game.Read(() => Browser.Image));
        Assert.All(game.Get<Texture2D[]>("image_covers"), Assert.NotNull);

        game.Press(Right);
        // Move_Duration reaching 0 marks the end of the slide; Image is only compared after that.
        game.Until(() => Browser.Move_Duration == 0);
        Assert.Equal(32, game.Read(() => Browser.Image));
        game.Stick(LeftX, -32768);
        game.Frames(2);
        game.Stick(LeftX, 0);
        game.Until(() => Browser.Move_Duration == 0);
        Assert.Equal(31, game.Read(() => Browser.Image));

        game.Press(A);
        game.Until(() => Browser.Zoom_Timer == Browser.Zoom_Timer_Max);
        game.Press(B);
        // B clears Is_Zoomed at once, while Zoom_Timer counts back down to 0 afterwards.
        Assert.False(game.Read(() => Browser.Is_Zoomed));
        game.Until(() => Browser.Zoom_Timer == 0);
        game.Press(Back);
        Reach(state.Title);
    }

    [Fact]
    public void AwardsScrollBetweenTheFirstAndLastLine()
    {
        Open(3);
        Reach(state.Awards);
        // The bottom stop is 576 − 28 × lines; with 30 lines Award_Y must settle at exactly −264.
        int lines = game.Get<string[]>("Comments").Length;
        game.Stick(LeftY, 32767);
        // Ten pixels a frame over the whole list: a minute leaves room for a slow renderer.
        game.Until(() => game.Get<float>("Award_Y") == 576 - 28 * lines, 60000);
        // Five more frames with the stick still held show that Award_Y is clamped and does not run
        // past either stop.
        game.Frames(5);
        Assert.Equal(576 - 28 * lines, game.Read(() => game.Get<float>("Award_Y")));
        game.Stick(LeftY, -32768);
        game.Until(() => game.Get<float>("Award_Y") == 0, 60000);
        game.Frames(5);
        game.Stick(LeftY, 0);
        Assert.Equal(0, game.Read(() => game.Get<float>("Award_Y")));
        game.Press(B);
        Reach(state.Title);
    }

    [Fact]
    public void UnlockExplainsOrOpensTheMarketplace()
    {
        Open(4);
        Assert.True(game.Read(() => Guide.IsVisible));
        // In the trial with nobody signed in, Unlock only shows a message box, and A dismisses it.
        Assert.Equal("MESSAGE FOR PLAYER 1", game.Get<error>("Error").Title);
        game.Press(A);
        Assert.False(game.Read(() => Guide.IsVisible || game.Get<error>("Error").Show));

        var output = new StringWriter();
        var console = Console.Out;
        // Console output is captured to see the Marketplace request and is restored in the finally
        // block even if the press throws, so later tests still write to the real console.
        Console.SetOut(output);
        try
        {
            game.Do(() =>
            {
                // A gamer signed in to Live and allowed to buy content makes the same A press open
                // the Marketplace instead of the message.
                var gamer = new SignedInGamer { IsSignedInToLive = true };
                gamer.Privileges.AllowPurchaseContent = true;
                SignedInGamer.SignedInGamers.Gamers[0] = gamer;
            });
            game.Press(A);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Marketplace asked for by player One", output.ToString());
        Assert.False(game.Read(() => Guide.IsVisible));
        Assert.Equal(0, Selection);
    }

    [Fact]
    public void PlayBegsUntilTheMotherGivesIn()
    {
        Play();
        // The full game is used here so the press after the win goes on to level 1.
        game.Do(() => Guide.IsTrialMode = false);
        var heard = BegUntilWon();
        Assert.Equal(10, game.Read(() => game.Get<int>("Beg_Count")));
        // Level 0 wins at 10 begs with a snap due at 5, so the list holds five boy clips, the snap
        // after 5, five more boy clips and the win line: 12 entries.
        Assert.Equal(12, heard.Count);
        Assert.StartsWith("snap", heard[5]);
        Assert.EndsWith("after 5", heard[5]);
        Assert.StartsWith("win", heard[11]);

        game.Press(A);
        Reach(state.Play);
        Assert.Equal(1, game.Read(() => game.Get<int>("Level")));
        Assert.Equal(20, game.Read(() => game.Get<int>("Win_Level")));

        // Back in the trial, Beg_Count 19 against Win_Level 20 means a single beg wins. The press
        // after the win then opens a message box instead of the next level, and A then B leave it
        // for the Title.
        game.Do(() => Guide.IsTrialMode = true);
        game.Do(() => game.Set("Beg_Count", 19));
        BegUntilWon();
        game.Press(A);
        Assert.True(game.Read(() => Guide.IsVisible));
        game.Press(A);
        game.Press(B);
        Reach(state.Title);
    }

    [Fact]
    public void QuitPromptKeepsPlayingOrReturnsToTitle()
    {
        Play();
        game.Press(Back);
        Assert.True(game.Read(() => Guide.IsVisible));
        // The first choice, taken with A, keeps playing, and Beg_Count staying 0 shows that the A
        // closing the box was not taken as a beg.
        Assert.Equal("QUIT GAME?", game.Get<error>("Error").Text);
        game.Press(A);
        // Twenty frames give a wrong answer time to change State before the check.
        game.Frames(20);
        Assert.Equal(state.Play, State);
        Assert.Equal(0, game.Read(() => game.Get<int>("Beg_Count")));

        game.Press(Back);
        // Down then A takes the second choice, which leads back to the Title.
        game.Press(Down);
        game.Press(A);
        Reach(state.Title);
    }

    [Fact]
    public void UnpluggedPadOpensAMessageBox()
    {
        Play();
        game.Unplug();
        game.Until(() => Guide.IsVisible);
        Assert.Equal("GAMEPAD 1 DISCONNECTED", game.Get<error>("Error").Title);
        game.Plug();
        game.Frames(2);
        game.Press(A);
        Assert.False(game.Read(() => Guide.IsVisible));
        // Beg_Count is still 0, so the A that closed the disconnect box did not count as a beg.
        Assert.Equal(0, game.Read(() => game.Get<int>("Beg_Count")));
    }

    [Fact]
    public void BeatScreenAfterTheLastLevel()
    {
        // The trial is turned off before Play so the press after the last win leads to the Beat
        // screen.
        game.Do(() => Guide.IsTrialMode = false);
        Play();
        game.Do(() =>
        {
            // Level 8 is the last row of the threshold table, 2560, and 2559 begs leave one more
            // beg to win it.
            game.Set("Level", 8);
            game.Set("Win_Level", 2560);
            game.Set("Beg_Count", 2559);
        });
        BegUntilWon();
        game.Press(A);
        Reach(state.Beat);
        game.Press(A);
        Reach(state.Title);
    }

    [Fact]
    public void PurchaseResetsTheMenuOnceAndDropsUnlock()
    {
        game.Press(Start);
        game.Press(Up);
        // In the trial, Up from item 0 wraps to item 4, Unlock.
        Assert.Equal(4, Selection);
        game.Do(() => Guide.IsTrialMode = false);
        // After turning the trial off, two frames are enough for the game to note the purchase and
        // put the cursor back on 0. The next Up then wraps only to 3, so the reset is not repeated
        // and Unlock is gone.
        game.Frames(2);
        Assert.Equal(0, Selection);
        Assert.True(game.Read(() => game.Get<bool>("I_Bought_The_Game")));
        game.Press(Up);
        Assert.Equal(3, Selection);
    }

    [Fact]
    public void FacesBlinkLookAndSpeak()
    {
        Play();
        game.Do(() =>
        {
            // Blink_Timer 1 starts a blink on the next frame, and the wait checks that it also
            // ends.
            game.Get<KidFace>("Kid").Blink_Timer = 1;
            var tone = new Uri(Path.Combine(AppContext.BaseDirectory, "tone.ogg"));
            // All boy and snap clips are replaced by one short tone, so each beg and the snap
            // finish quickly.
            Array.Fill(game.Get<Song[]>("clipBoy"), Song.FromUri("boy tone", tone));
            Array.Fill(game.Get<Song[]>("clipMomSnap"), Song.FromUri("snap tone", tone));
        });
        Assert.True(game.Read(() => game.Get<KidFace>("Kid").Is_Blinking));
        game.Until(() => !game.Get<KidFace>("Kid").Is_Blinking);

        for (int beg = 1; beg <= 5; beg++)
        {
            game.Hold(A, true);
            game.Until(() => game.Get<KidFace>("Kid").mouthScale > 0.1f);
            // While the boy speaks he looks at −62° times 8 and the mother's mouth stays at 0.1.
            // When she snaps after the fifth beg she looks at 118° times 5, which is 180° away,
            // back toward him.
            Assert.Equal(MyMath.GetVector(MathHelper.ToRadians(-62)) * 8, game.Read(() => game.Get<KidFace>("Kid").Look_Vector_Target));
            Assert.Equal(0.1f, game.Read(() => game.Get<woman>("Woman").mouthScale));
            game.Hold(A, false);
            game.Until(() => !game.Get<bool>("mediaPlayerIsPlaying"));
        }
        game.Until(() => game.Get<woman>("Woman").mouthScale > 0.1f);
        Assert.Equal(MyMath.GetVector(MathHelper.ToRadians(118)) * 5, game.Read(() => game.Get<woman>("Woman").Look_Vector_Target));
        Assert.Equal(0.1f, game.Read(() => game.Get<KidFace>("Kid").mouthScale));
    }

    [Fact]
    public void MenuWrapsAtBothEndsInTrialAndFullGame()
    {
        game.Press(Start);
        game.Press(Up);
        // The trial menu holds items 0 to 4 and wraps both ways; the full game drops Unlock and
        // wraps between 0 and 3.
        Assert.Equal(4, Selection);
        game.Press(Down);
        Assert.Equal(0, Selection);

        game.Do(() => Guide.IsTrialMode = false);
        game.Press(Up);
        Assert.Equal(3, Selection);
        game.Press(Down);
        Assert.Equal(0, Selection);
    }

    [Fact]
    public void BrowserWrapsAtBothEnds()
    {
        Open(2);
        Reach(state.MIROVIA);
        // Covers run from 0 to 61, so Right past 61 goes to 0 and Left from 0 goes back to 61.
        game.Do(() => Browser.Image = 61);
        game.Press(Right);
        game.Until(() => Browser.Move_Duration == 0);
        Assert.Equal(0, game.Read(() => Browser.Image));
        game.Press(Left);
        game.Until(() => Browser.Move_Duration == 0);
        Assert.Equal(61, game.Read(() => Browser.Image));
    }

    [Fact]
    public void LevelThresholdsAndSnaps()
    {
        // The win count doubles from 10 up to 2560 and then repeats 2560 for the last entry.
        int[] wins = { 10, 20, 40, 80, 160, 320, 640, 1280, 2560, 2560 };
        for (int level = 0; level < wins.Length; level++)
        {
            var (win, snap) = game.Read(() =>
            {
                // Level is set to one below the index before Init_Level, so −1 gives 10 with a
                // snap at 5, and 8 gives 2560 with a snap at 10.
                game.Set("Level", level - 1);
                game.Call("Init_Level");
                return (game.Get<int>("Win_Level"), game.Get<int>("Snap"));
            });
            Assert.Equal(wins[level], win);
            Assert.Equal(level == 0 ? 5 : 10, snap);
        }

        // A snap is due at zero and comes back ten begs later; at the level's count the win
        // line plays instead.
        (int Snap, string Line) MotherAfter(int begs) => game.Read(() =>
        {
            // Stopping the player and clearing mediaPlayerLoading lets Woman_Move start a clip on
            // this call instead of waiting for one to end.
            MediaPlayer.Stop();
            game.Set("mediaPlayerLoading", false);
            game.Set("Snap", 0);
            game.Set("Beg_Count", begs);
            game.Set("Win_Level", 20);
            game.Call("Woman_Move");
            return (game.Get<int>("Snap"), MediaPlayer.Queue.ActiveSong.Name);
        });
        var (snapAgain, playing) = MotherAfter(15);
        Assert.Equal(10, snapAgain);
        Assert.StartsWith("snap", playing);
        var (snapAtWin, winLine) = MotherAfter(20);
        Assert.Equal(0, snapAtWin);
        Assert.StartsWith("win", winLine);
    }

    [Fact]
    public void LevelAPressOnTheFrameAClipEndsLetsTheMotherGoFirst()
    {
        Play();
        // The first case has a snap due at beg 5, and the second has no snap due but begs equal to
        // Win_Level 10.
        foreach (var (snap, begs, line) in new[] { (0, 5, "snap"), (3, 10, "win") })
        {
            // The clip ends on the next frame, and a fresh A arrives on that same frame.
            game.Do(() =>
            {
                MediaPlayer.Stop();
                game.Set("mediaPlayerLoading", false);
                game.Set("mediaPlayerIsPlaying", true);
                game.Set("Snap", snap);
                game.Set("Beg_Count", begs);
                game.Set("Win_Level", 10);
                game.Button(A, true);
            });
            game.Frames(1);
            // One frame later Beg_Count is unchanged and the mother's clip is the one playing, so
            // the fresh A was not taken as a beg.
            Assert.Equal(begs, game.Read(() => game.Get<int>("Beg_Count")));
            Assert.StartsWith(line, game.Read(() => MediaPlayer.Queue.ActiveSong.Name));
            game.Hold(A, false);
        }
    }

    [Fact]
    public void NoNavigationWhileAFadeRuns()
    {
        game.Press(Start);
        // A fade toward Awards is started while the menu is open. The Down pressed during it is
        // ignored, the fade is still running and the cursor stays on 0.
        game.Do(() => game.Call("FadeTo", state.Awards));
        game.Press(Down);
        Assert.NotEqual(0, game.Read(() => game.Get<int>("Fade") + game.Get<int>("Fade_Target")));
        Assert.Equal(0, Selection);
        Reach(state.Awards);
    }

    [Fact]
    public void MessageBoxCancelKeepsPlayingAndTheStickPicks()
    {
        Play();
        game.Press(Back);
        // B cancels the quit prompt the same way the first choice does, so play goes on.
        game.Press(B);
        game.Frames(20);
        Assert.False(game.Read(() => Guide.IsVisible || game.Get<error>("Error").Show));
        Assert.Equal(state.Play, State);

        game.Press(Back);
        // The stick moves the prompt to its second choice just as Down does.
        game.Stick(LeftY, 32767);
        game.Frames(2);
        game.Stick(LeftY, 0);
        game.Press(A);
        Reach(state.Title);
    }

    [Fact]
    public void Zz_BackOnPressStartEndsTheProgram()
    {
        // No test can follow this one, since it ends the shared game; Ended is given ten seconds
        // to be set.
        game.Hold(Back, true);
        Assert.True(game.Ended.Wait(10000));
    }
}
