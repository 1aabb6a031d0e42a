/*
 * Plays the game end to end: the constructor redirects console output into a buffer, clears
 * PlayerPrefs and calls Program.Start, and then each test sends text commands through
 * Program.Command, moves time on with "wait" commands or Program.Wait, and checks the active
 * scene, singleton objects, UI text, PlayerPrefs and printed lines such as "sound: button".
 * WaitUntil polls a condition between 1/60 s steps, and Near allows a tolerance of 0.1 on
 * positions and timers. Many timings lean on a menu fade of about one second and a countdown of
 * about three seconds before play starts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game through the host's own scene builders at MainMenu and plays it as a
/// player would, with the host's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything the game writes to the console during the whole test, so later asserts
    /// can search it for lines such as "sound: achievement" or "open: ...".
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    /// <summary>
    /// Order matters: output is redirected and saved prefs are wiped before Program.Start, so
    /// nothing printed at start is lost and no score from an earlier test is read. xUnit builds a
    /// new instance for each test, so this runs before every test.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(printed);
        PlayerPrefs.DeleteAll();
        Program.Start();
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static Vector3 Player => PlayerController.Instance.player.position;

    /// <summary>
    /// Takes the first AudioManager found; the music test separately checks that only one exists.
    /// </summary>
    static AudioManager Music => Object.FindObjectOfType<AudioManager>();

    static void Near(float expected, float actual)
    {
        // Inclusive range: an expected value of 2 accepts anything from 1.9 to 2.1.
        Assert.InRange(actual, expected - 0.1f, expected + 0.1f);
    }

    static void WaitUntil(Func<bool> condition)
    {
        // Runs at most 12,000 steps of 1/60 s (200 s of game time) and stops early once the
        // condition holds; the final assert fails the test if it never did.
        for (int frame = 0; frame < 200 * 60 && !condition(); frame++)
        {
            Program.Wait(1f / 60f);
        }

        Assert.True(condition());
    }

    /// <summary>
    /// Clicks play and waits until Game is loaded, before its first frame.
    /// </summary>
    static void EnterGame()
    {
        Program.Command("play");
        WaitUntil(() => Scene == "Game");
    }

    [Fact]
    public void PlaysFromTheMenuUntilABrokenWindowEndsTheGame()
    {
        EnterGame();
        // The countdown test shows GO! at 3.0 s and play started by 3.3 s, so this wait ends the
        // countdown.
        Program.Command("wait 3.3");
        GameController game = GameController.Instance;
        Assert.True(game.gameStarted);

        // No input is sent, so the run has to end by itself; the extra 0.1 s lets the GameOver
        // scene fill in its texts before they are read.
        WaitUntil(() => Scene != "Game");
        Program.Command("wait 0.1");

        Assert.Equal("GameOver", Scene);
        Assert.True(Player.y > 3f);
        Assert.True(game.currentScore > 0);
        Assert.Equal("SCORE - " + game.currentScore, Object.FindObjectOfType<TrumpHead>().currentScore.text);
        // Prefs were cleared in the constructor, so the best equals this run's score.
        Assert.Equal("BEST - " + game.currentScore, Object.FindObjectOfType<TrumpHead>().bestScore.text);
        // The saved score is checked in the file that PlayerPrefs writes, not through GetInt.
        Assert.Contains("CURRENTSCORE=" + game.currentScore, File.ReadAllText("PlayerPrefs.txt"));
    }

    [Fact]
    public void MenuButtonsFadeToTheGameAfterOneSecondAndOpenThePrivacyPolicy()
    {
        Program.Command("privacy");
        Assert.Contains("open: https://studio.example/privacy/privacy_policy.html", printed.ToString());

        Program.Command("wait 2");
        Program.Command("play");
        Assert.Contains("sound: button", printed.ToString());
        // Brackets the scene switch: the scene is still MainMenu at 0.95 s with the music almost
        // faded out, and Game by 1.05 s.
        Program.Command("wait 0.95");
        Assert.Equal("MainMenu", Scene);
        Assert.True(Music.aSource.volume < 0.1f);

        Program.Command("wait 0.1");
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void MusicFollowsEachSceneAndFadesInWithOneAudioManagerKept()
    {
        AudioManager music = Music;
        Program.Command("wait 2");
        // After 2 s on the menu the title music has faded up above 0.7.
        Assert.Equal("titleScreen", music.aSource.clip.name);
        Assert.True(music.aSource.volume > 0.7f);

        EnterGame();
        // 0.1 s into Game the clip has changed and its volume is still low because it is fading
        // in.
        Program.Command("wait 0.1");
        Assert.Equal("mainTheme", music.aSource.clip.name);
        Assert.True(music.aSource.volume < 0.3f);

        GameController.Instance.GameOver();
        Program.Command("wait 2");
        Assert.Equal("gameOver", music.aSource.clip.name);
        Assert.True(music.aSource.volume > 0.7f);

        // Tap leaves GameOver through the Ad scene; WaitUntil covers however long the ad takes.
        Program.Command("tap");
        WaitUntil(() => Scene == "MainMenu");
        Assert.Equal("titleScreen", music.aSource.clip.name);
        // The AudioManager found at start is the only one after the round trip, so reloading the
        // menu did not add a second one.
        Assert.Same(music, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
    }

    [Fact]
    public void CountdownShowsReadyThenGoAndStartsPlayAfterAboutThreeSeconds()
    {
        // Set after the constructor cleared prefs and before Game loads, so the best display later
        // reads 7.
        PlayerPrefs.SetInt("BESTSCORE", 7);
        EnterGame();
        Program.Command("wait 1.9");
        GameController game = GameController.Instance;
        Assert.Equal("READY", game.readySetGoText.text);
        // A pause during the countdown is refused and isPaused stays false.
        game.PauseGame();
        Assert.False(game.isPaused);

        // 1.9 + 1.1 = 3.0 s: GO! shows but play has not started; 0.3 s later it has.
        Program.Command("wait 1.1");
        Assert.Equal("GO!", game.readySetGoText.text);
        Assert.False(game.gameStarted);

        Program.Command("wait 0.3");
        Assert.True(game.gameStarted);
        // Relies on the object's bool conversion being false once it is destroyed, so the
        // countdown text is gone.
        Assert.False(game.readySetGoText);
        Assert.True(game.pauseButton.activeSelf);
        Assert.Equal("7", game.bestDisplay.text);
    }

    [Fact]
    public void BuildingRowsHaveEdgesAndWindowsWithEveryFifthRowGold()
    {
        EnterGame();
        Program.Command("wait 0.1");
        Transform building = BuildingGenerator.Instance.transform;
        // Twelve rows, each with six children: indexes 0 and 5 are edges at x 0.5 and 9.5, and
        // indexes 1 to 4 are windows at x 2, 4, 6 and 8.
        Assert.Equal(12, building.childCount);

        for (int row = 0; row < 12; row++)
        {
            Transform windows = building.GetChild(row);
            Assert.Equal(new[] { 0.5f, 2f, 4f, 6f, 8f, 9.5f }, new[] { 0, 1, 2, 3, 4, 5 }.Select(i => windows.GetChild(i).position.x));
            // Rows 5 and 10 are gold; row 0 is left out even though 0 % 5 is 0. Only children 1
            // and 4 are checked.
            bool gold = row % 5 == 0 && row > 0;
            Assert.Equal(gold ? "WindowGold" : "WindowBlack", windows.GetChild(1).GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(gold, windows.GetChild(4).tag == "GOLD");
        }
    }

    [Fact]
    public void ClimbingAddsARowAndScoresItSavingTheBestOnlyWhenHigher()
    {
        PlayerPrefs.SetInt("BESTSCORE", 2);
        EnterGame();
        Program.Command("wait 0.1");
        Transform building = BuildingGenerator.Instance.transform;
        // Kept so the test can show that it is destroyed once the player climbs past it.
        Transform firstRow = building.GetChild(0);
        GameController game = GameController.Instance;

        WaitUntil(() => game.currentScore == 1);
        // After one point the oldest row is gone and a new row keeps the count at 12, with its
        // window at y 12. The saved best stays 2 because 1 is not higher.
        Assert.False(firstRow);
        Assert.Equal(12, building.childCount);
        Assert.Equal(12f, building.GetChild(11).GetChild(1).position.y);
        Assert.Equal(1, PlayerPrefs.GetInt("CURRENTSCORE"));
        Assert.Equal(2, PlayerPrefs.GetInt("BESTSCORE"));

        // At 3 the score passes the old best of 2, so BESTSCORE is rewritten.
        WaitUntil(() => game.currentScore == 3);
        Assert.Equal("3", game.currentDisplay.text);
        Assert.Equal(3, PlayerPrefs.GetInt("BESTSCORE"));

        // An increment from 99 turns the display green and prints the achievement sound.
        game.currentScore = 99;
        game.IncrementScore();
        Assert.Equal(Color.green, game.currentDisplay.color);
        Assert.Contains("sound: achievement", printed.ToString());
    }

    [Fact]
    public void WindowsOpenInTheSecondNewestRowCrackAndBreakButNeverGold()
    {
        EnterGame();
        Program.Command("wait 0.1");
        BuildingGenerator generator = BuildingGenerator.Instance;
        Assert.Empty(Object.FindObjectsOfType<Window>());
        // No window is open at entry, and the first delay is about 2.92 s.
        Near(2.92f, generator.openWindowDelay);

        WaitUntil(() => Object.FindObjectOfType<Window>());
        Window window = Object.FindObjectOfType<Window>();
        // The window opens in the second newest row (sibling index childCount - 2) and is never
        // one tagged GOLD.
        Assert.Equal(generator.transform.childCount - 2, window.transform.parent.GetSiblingIndex());
        Assert.NotEqual("GOLD", window.tag);

        // Counting from when the window appears: cracked1 by 0.1 s, cracked2 by 0.3 s, no
        // BoxCollider at 0.5 s, and the broken sprite with a new collider at 0.65 s.
        Program.Command("wait 0.1");
        Assert.Equal(generator.windowCracked1, window.GetComponent<SpriteRenderer>().sprite);
        Program.Command("wait 0.2");
        Assert.Equal(generator.windowCracked2, window.GetComponent<SpriteRenderer>().sprite);
        Program.Command("wait 0.2");
        Assert.Null(window.GetComponent<BoxCollider>());
        Program.Command("wait 0.15");
        Assert.Equal(generator.windowBroken, window.GetComponent<SpriteRenderer>().sprite);
        // The broken window's collider is a quarter-unit box shifted 0.25 down.
        Assert.Equal(new Vector3(0.25f, 0.25f, 1f), window.GetComponent<BoxCollider>().size);
        Assert.Equal(new Vector3(0f, -0.25f, 0f), window.GetComponent<BoxCollider>().center);

        // Starting from 0.6, three seconds of play bring the delay down to about 0.52, within 0.1.
        generator.openWindowDelay = 0.6f;
        Program.Command("wait 3");
        Near(0.52f, generator.openWindowDelay);
    }

    [Theory]
    [InlineData(0, "quote 1")]
    [InlineData(200, "quote 1")]
    [InlineData(300, "quote 2")]
    [InlineData(450, "quote 4")]
    [InlineData(1001, "quote 10")]
    public void GameOverShowsTheScoresAndTheQuoteForTheScore(int score, string quote)
    {
        // The CURRENTSCORE pref of 7 is not what shows, because the text uses the controller's
        // score set below. BESTSCORE 1200 is set after entering and is above every tested score,
        // so BEST reads 1200.
        PlayerPrefs.SetInt("CURRENTSCORE", 7);
        EnterGame();
        GameController.Instance.currentScore = score;
        PlayerPrefs.SetInt("BESTSCORE", 1200);
        GameController.Instance.GameOver();
        Program.Command("wait 0.1");

        TrumpHead head = Object.FindObjectOfType<TrumpHead>();
        Assert.Equal("SCORE - " + score, head.currentScore.text);
        Assert.Equal("BEST - 1200", head.bestScore.text);
        // Score bands: 0 and 200 both give quote 1, 300 gives quote 2, 450 gives quote 4, and 1001
        // gives quote 10.
        Assert.Equal(quote, head.trumpQuote.text);
    }

    [Fact]
    public void MovesStepTwoUnitsWithinTheBuildingAndWaitForTheLastMove()
    {
        EnterGame();
        Program.Command("wait 3.3");

        // The player starts at x 4: left gives 2 and a second left stays at 2, and right stops at
        // 8. So each move is a 2-unit step held within 2..8, whether sent as a key or as a swipe.
        foreach ((string command, float x) in new[] { ("left", 2f), ("left", 2f), ("swipe right", 4f), ("right", 6f), ("right", 8f), ("right", 8f), ("swipe left", 6f) })
        {
            Program.Command(command);
            Program.Command("wait 1");
            Near(x, Player.x);
        }

        // Two lefts from x 6 with no wait between them end at 4, a single step: the second left,
        // sent while the first move was running, adds no step.
        Program.Command("left");
        Program.Command("left");
        Program.Command("wait 1");
        Near(4f, Player.x);
    }

    [Fact]
    public void PauseStopsTimeDarkensThePanelAndReplayRestartsTheGame()
    {
        EnterGame();
        Program.Command("wait 3.3");
        GameController game = GameController.Instance;
        CanvasGroup panelInput = game.pausePanel.GetComponent<CanvasGroup>();

        // Pause freezes play: the position is unchanged after 1 s, timeScale is 0, the panel is at
        // 0.75 alpha and takes input, replay is shown and the music stops. Pausing again undoes
        // each of these.
        Program.Command("pause");
        float y = Player.y;
        Program.Command("wait 1");
        Assert.Equal(y, Player.y);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.75f, game.pausePanel.color.a);
        Assert.True(panelInput.interactable && panelInput.blocksRaycasts);
        Assert.True(game.replayButton.activeSelf);
        Assert.False(Music.aSource.isPlaying);

        Program.Command("pause");
        Program.Command("wait 1");
        Assert.True(Player.y > y);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, game.pausePanel.color.a);
        Assert.False(panelInput.interactable || panelInput.blocksRaycasts);
        Assert.False(game.replayButton.activeSelf);
        Assert.True(Music.aSource.isPlaying);

        // Replay from the pause menu reloads Game with a new GameController and puts timeScale
        // back at 1.
        Program.Command("pause");
        Program.Command("replay");
        Program.Command("wait 0.1");
        Assert.Equal("Game", Scene);
        Assert.NotSame(game, GameController.Instance);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(250, 2)]
    [InlineData(450, 4)]
    public void FlyingObjectComesAfterThreeSecondsAsTheScoreBandsEntry(int score, int entry)
    {
        EnterGame();
        // The score is set before the countdown ends: 250 picks entry 2 of flyingObjects and 450
        // picks entry 4.
        GameController.Instance.currentScore = score;
        Program.Command("wait 3.05");
        // The object exists 3.05 s after entering, about 3 units above the player.
        FlyingObject flyingObject = Object.FindObjectOfType<FlyingObject>();
        BuildingGenerator.flyingObject expected = BuildingGenerator.Instance.flyingObjects[entry];

        Assert.Equal(entry, flyingObject.flyingObjectID);
        Assert.Equal(expected.sprite, flyingObject.m_Image.sprite);
        Near(Player.y + 3f, flyingObject.transform.position.y);

        // No "sound: flyingObject" line appears by 5.95 s after entering, and the entry's own
        // sound line appears by 6.05 s.
        Program.Command("wait 2.9");
        Assert.DoesNotContain("sound: flyingObject", printed.ToString());
        Program.Command("wait 0.1");
        Assert.Contains("sound: " + expected.sound.name, printed.ToString());
    }

    [Fact]
    public void CameraFollowsThePlayerOneAndAHalfAbove()
    {
        EnterGame();
        Program.Command("wait 3.3");
        // After a move right and 10 s of climbing, the camera sits at the player's x and 1.5 above
        // the player.
        Program.Command("right");
        Program.Command("wait 10");

        Near(Player.x, Camera.main.transform.position.x);
        Near(Player.y + 1.5f, Camera.main.transform.position.y);
    }

    [Theory]
    [InlineData(true, 0f)]
    [InlineData(false, 3f)]
    public void TapGoesThroughTheAdToTheMainMenu(bool adReady, float seconds)
    {
        EnterGame();
        GameController.Instance.GameOver();
        Program.Command("wait 0.1");
        Program.Command("tap");
        // Tap after game over reaches the Ad scene within 0.02 s.
        Program.Command("wait 0.02");
        Assert.Equal("Ad", Scene);

        // The false case calls Initialize before waiting, and the test then expects the Ad scene
        // to last about 3 s.
        if (!adReady)
            UnityEngine.Advertisements.Advertisement.Initialize("", true);

        // Brackets the end of the Ad scene: the scene is still Ad at seconds - 0.1 and MainMenu
        // 0.3 s later, so for 3 the ad ends between 2.9 and 3.2 s after the first check.
        Program.Wait(seconds - 0.1f);
        Assert.Equal("Ad", Scene);
        Program.Wait(0.3f);
        Assert.Equal("MainMenu", Scene);
    }
}
