// The host program: it does the engine's part for the game's own scripts. It builds each scene's
// objects with the values that the Inspector would hold (art, sounds and quotes are named blank
// placeholders), runs frames at 60 a second and passes on the player's taps, read as commands from
// standard input, one a line. After each command it prints one line of what the screen shows.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Main starts the engine with four scene builders, prints the first screen line, then hands each
/// input line to Command until input ends. Command finds the live controllers, passes a tap on only
/// when its guard holds, or runs frames for wait and swipe, and then Screen sums up what the active
/// scene shows. The Build methods wire each scene's objects directly, and Blank, Sprites, Prefab
/// and Text supply named placeholder art, sound and text.
/// </summary>
public static class Program
{
    const float FrameSeconds = 1f / 60f;

    public static void Main()
    {
        Start();
        // MainMenu is built and its behaviours have had Awake, but no frame has run yet, so no
        // Start has run either.
        System.Console.WriteLine(Screen());

        string command;
        while ((command = System.Console.ReadLine()) != null)
        {
            System.Console.WriteLine(Command(command));
        }
    }

    /// <summary>
    /// Registers the scenes in build order and loads MainMenu.
    /// </summary>
    public static void Start()
    {
        Engine.Begin(("MainMenu", BuildMainMenu), ("Game", BuildGame), ("GameOver", BuildGameOver), ("Ad", BuildAd));
    }

    /// <summary>
    /// A click reaches its handler only while its button is on screen and active; the move
    /// buttons not while the pause panel blocks input.
    /// </summary>
    public static string Command(string command)
    {
        // Each lookup gives null when no live object carries that script, and the guards below
        // then make the command do nothing; the screen line is still printed.
        MainMenuController menu = Object.FindObjectOfType<MainMenuController>();
        GameController game = Object.FindObjectOfType<GameController>();
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        TrumpHead gameOver = Object.FindObjectOfType<TrumpHead>();
        // BuildGame starts blocksRaycasts false, so left and right get through until it is raised;
        // swipes are never held back by it.
        bool movesBlocked = game && game.pausePanel.GetComponent<CanvasGroup>().blocksRaycasts;

        switch (command.Trim())
        {
            case "play":
                if (menu)
                    menu.LoadScene("Game");
                break;
            case "privacy":
                if (menu)
                    menu.GoToPrivacyPolicy();
                break;
            case "left":
                if (player && !movesBlocked)
                    player.MoveLeft();
                break;
            case "right":
                if (player && !movesBlocked)
                    player.MoveRight();
                break;
            case "swipe left":
                Swipe(-100f);
                break;
            case "swipe right":
                Swipe(100f);
                break;
            case "pause":
                if (game && game.pauseButton.activeSelf)
                    game.PauseGame();
                break;
            case "replay":
                if (game && game.replayButton.activeSelf)
                    game.Replay();
                break;
            case "tap":
                if (gameOver)
                    gameOver.LoadMainMenu();
                break;
            default:
                // Any other text must be wait followed by seconds in invariant form, so wait 1.5
                // runs 90 frames whatever the machine's locale; a bad command returns the help
                // line without stepping or printing the screen.
                if (!command.StartsWith("wait ") || !float.TryParse(command.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    return "commands: wait S, play, privacy, left, right, swipe left, swipe right, pause, replay, tap";
                Wait(seconds);
                break;
        }

        // A scene asked for through SceneManager.LoadScene is swapped only at the end of a frame,
        // so a command that requests one still shows the old scene until a wait or swipe runs a
        // frame.
        return Screen();
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded: 0.5 gives 30 frames, 0.005 gives 0 and a negative wait none;
        // each frame passes 1/60 s, which the engine multiplies by Time.timeScale.
        for (int i = 0; i < System.Math.Round(seconds / FrameSeconds); i++)
        {
            Engine.Step(FrameSeconds);
        }
    }

    /// <summary>
    /// A touch that begins still, moves over two frames and lifts.
    /// </summary>
    static void Swipe(float deltaX)
    {
        // For 100 the touch sits at x 540, 640 and 740 on the screen's centre row with deltas 0,
        // 100 and 100, then an empty frame lifts it: four frames in all.
        for (int i = 0; i < 3; i++)
        {
            Input.touches = new[] { new Touch { position = new Vector2(540f + deltaX * i, 960f), deltaPosition = new Vector2(i == 0 ? 0f : deltaX, 0f) } };
            Engine.Step(FrameSeconds);
        }

        Input.touches = new Touch[0];
        Engine.Step(FrameSeconds);
    }

    static string Screen()
    {
        List<string> shown = new List<string> { SceneManager.GetActiveScene().name };
        GameController game = Object.FindObjectOfType<GameController>();
        TrumpHead gameOver = Object.FindObjectOfType<TrumpHead>();
        AudioManager music = Object.FindObjectOfType<AudioManager>();

        if (game)
        {
            // The Object bool is false once the text is destroyed, so a removed countdown drops
            // out of the line.
            if (game.readySetGoText)
                shown.Add(game.readySetGoText.text);
            shown.Add("score " + game.currentDisplay.text);
            shown.Add("best " + game.bestDisplay.text);
            shown.Add("player " + PlayerController.Instance.player.position);
            // Counts live Window behaviours on any object, active or not.
            shown.Add(Object.FindObjectsOfType<Window>().Length + " windows open");
            shown.Add(game.isPaused ? "paused" : "running");
        }

        if (gameOver)
            shown.AddRange(new[] { gameOver.currentScore.text, gameOver.bestScore.text, gameOver.trumpQuote.text });

        // Volume is printed with two decimals, as 0.50, and paused is added whenever the source is
        // not playing, stopped included.
        if (music && music.aSource.clip)
            shown.Add("music " + music.aSource.clip.name + " " + music.aSource.volume.ToString("F2", CultureInfo.InvariantCulture) + (music.aSource.isPlaying ? "" : " paused"));

        return string.Join(" | ", shown);
    }

    static void BuildMainMenu()
    {
        GameObject keeper = new GameObject("iPhone7Fix");
        keeper.AddComponent<iPhone7Fix>();
        // Because Awake waits until the builder returns, the AudioManager wakes with its
        // AudioSource and any placeholder clips already in place.
        Blank(keeper.AddComponent<AudioManager>()).aSource = keeper.AddComponent<AudioSource>();

        new GameObject("MainMenu").AddComponent<MainMenuController>().backgroundBuildings = new GameObject("Background").AddComponent<Image>();
    }

    static void BuildGame()
    {
        // The Player tag and a unit BoxCollider let the engine's overlap check send trigger
        // messages between the player and other boxes.
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(4f, 1f, 0f);
        player.AddComponent<BoxCollider>();

        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(4f, 2.5f, -10f);
        camera.gameObject.AddComponent<CameraController>().target = player.transform;

        GameObject building = new GameObject("Building");
        BuildingGenerator generator = Blank(building.AddComponent<BuildingGenerator>());
        generator.buildingWidth = 6;
        generator.buildingHeight = 12;
        generator.windowBlack = Prefab("WindowBlack");
        generator.windowGold = Prefab("WindowGold");
        // Five flying objects, flyingObject 0 to 4, each with its own sprite and sound and 2
        // seconds between clips.
        generator.flyingObjects = Enumerable.Range(0, 5).Select(i => new BuildingGenerator.flyingObject { sprite = new Sprite { name = "flyingObject " + i }, scale = Vector3.one, sound = new AudioClip { name = "flyingObject " + i }, timeBetweenClips = 2f }).ToArray();

        FlyingObject flyingObject = new GameObject("FlyingObject").AddComponent<FlyingObject>();
        flyingObject.m_Image = flyingObject.gameObject.AddComponent<Image>();
        // The template is itself a live, active object in the scene, not a stored prefab.
        generator.flyingObj = flyingObject.gameObject;

        // PlayerController sits on the building object and reaches the separate player only
        // through this field.
        PlayerController controller = building.AddComponent<PlayerController>();
        controller.player = player.transform;
        controller.playerImage = player.AddComponent<Image>();
        controller.playerAnimSprites = Sprites("climb", 2);

        GameController game = Blank(new GameObject("GameController").AddComponent<GameController>());
        game.currentDisplay = Text("Score", "0");
        game.bestDisplay = Text("Best", "");
        // Clear, with a CanvasGroup that neither takes nor blocks input, so the game starts
        // unpaused as far as Command can tell.
        game.pausePanel = new GameObject("PausePanel").AddComponent<Image>();
        game.pausePanel.color = Color.clear;
        CanvasGroup panelInput = game.pausePanel.gameObject.AddComponent<CanvasGroup>();
        panelInput.interactable = false;
        panelInput.blocksRaycasts = false;
        game.pauseButton = new GameObject("PauseButton");
        // Pause and replay commands are ignored until these buttons are activated.
        game.pauseButton.SetActive(false);
        game.replayButton = new GameObject("ReplayButton");
        game.replayButton.SetActive(false);
        game.readySetGoText = Text("ReadySetGo", "");
        game.readySetGoOutline = game.readySetGoText.gameObject.AddComponent<Outline>();
    }

    static void BuildGameOver()
    {
        TrumpHead head = new GameObject("TrumpHead").AddComponent<TrumpHead>();
        head.currentScore = Text("CurrentScore", "");
        head.bestScore = Text("BestScore", "");
        head.trumpQuote = Text("Quote", "");
        head.tapToTryAgain = Text("TapToTryAgain", "TAP TO TRY AGAIN");
        head.tryAgainOutline = head.tapToTryAgain.gameObject.AddComponent<Outline>();
        head.trumpFace = new GameObject("Face").AddComponent<Image>();
        head.trumpFaces = Sprites("face", 3);
        // Ten quotes, quote 1 to quote 10; the faces are face 1 to face 3.
        head.trumpQuotes = Enumerable.Range(1, 10).Select(i => "quote " + i).ToArray();
    }

    static void BuildAd()
    {
        AdManager ads = new GameObject("AdManager").AddComponent<AdManager>();
        // Non-empty ids, which the ads stub needs, with test mode, to report ready.
        ads.iOS_ID = "test-ios";
        ads.GooglePlay_ID = "test-android";
    }

    /// <summary>
    /// Gives each sound and sprite field of the script a blank placeholder named after the field.
    /// </summary>
    static T Blank<T>(T script)
    {
        // Reads the public fields of T, the static type at the call, and fills only fields of
        // exactly AudioClip or Sprite; arrays such as Sprite[] are left alone, so the builders
        // fill those with Sprites.
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(script, new AudioClip { name = field.Name });
            if (field.FieldType == typeof(Sprite))
                field.SetValue(script, new Sprite { name = field.Name });
        }

        return script;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Sprites("climb", 2) gives sprites named climb 1 and climb 2.
        return Enumerable.Range(1, count).Select(i => new Sprite { name = name + " " + i }).ToArray();
    }

    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // A live scene object with a named sprite; Instantiate copies its components but not its
        // children.
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return prefab;
    }

    static Text Text(string name, string text)
    {
        Text shown = new GameObject(name).AddComponent<Text>();
        shown.text = text;
        return shown;
    }
}
