// Stand-in for the Unity engine, not the engine: the built-in components, input, saved settings
// and platform that the game's scripts use. There is no screen, sound device or browser: what
// they would show or play is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        /// <summary>
        /// Whether the world boxes (position + center, ± size / 2) overlap.
        /// </summary>
        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = transform.position + center;
            Vector3 b = other.transform.position + other.center;

            return Math.Abs(a.x - b.x) * 2f < size.x + other.size.x && Math.Abs(a.y - b.y) * 2f < size.y + other.size.y && Math.Abs(a.z - b.z) * 2f < size.z + other.size.z;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>
        /// World to 0..1 across the view of an orthographic camera of Unity's default size 5, 10
        /// units high, on a fixed 1080 × 1920 screen.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / (10f * 1080f / 1920f) + 0.5f, offset.y / 10f + 0.5f, offset.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// The host sets the touches of each frame.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    /// <summary>
    /// Kept in a small file in the working folder, read back at the first use.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";

        static Dictionary<string, int> saved;

        static Dictionary<string, int> Saved => saved ??= File.Exists(FileName) ? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1])) : new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return Saved.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Saved[key] = value;
        }

        public static void DeleteAll()
        {
            Saved.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, Saved.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }
    }
}
