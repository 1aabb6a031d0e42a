using System;
using System.IO;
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
    readonly StringWriter printed = new StringWriter();

    public GameTests()
    {
        Console.SetOut(printed);
        PlayerPrefs.DeleteAll();
        Program.Start();
    }

    static string Scene => SceneManager.GetActiveScene().name;

    static Vector3 Player => PlayerController.Instance.player.position;

    static void WaitUntil(Func<bool> condition)
    {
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
        Program.Command("wait 3.3");
        GameController game = GameController.Instance;
        Assert.True(game.gameStarted);

        WaitUntil(() => Scene != "Game");
        Program.Command("wait 0.1");

        Assert.Equal("GameOver", Scene);
        Assert.True(Player.y > 3f);
        Assert.True(game.currentScore > 0);
        Assert.Equal("SCORE - " + game.currentScore, Object.FindObjectOfType<TrumpHead>().currentScore.text);
        Assert.Equal("BEST - " + game.currentScore, Object.FindObjectOfType<TrumpHead>().bestScore.text);
        Assert.Contains("CURRENTSCORE=" + game.currentScore, File.ReadAllText("PlayerPrefs.txt"));
    }
}
