// Stand-in for the Unity engine, not the engine: its UI, scene manager and ads service, with only
// the members that the game's scripts call. No ad is ever fetched or shown.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor = Color.black;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }

        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene is swapped at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// With a game id in test mode it is ready at once, and Show reports a finished test ad; with
    /// an empty game id it is never ready.
    /// </summary>
    public static class Advertisement
    {
        static string gameId;
        static bool testMode;

        public static bool isShowing => false;

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
        }

        public static bool IsReady()
        {
            return IsReady(null);
        }

        public static bool IsReady(string placementId)
        {
            return testMode && !string.IsNullOrEmpty(gameId);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("test ad shown");
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
