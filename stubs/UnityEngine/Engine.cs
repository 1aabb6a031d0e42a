// Stand-in for the Unity engine, not the engine: the frame loop that Unity runs, stepped by the
// host program, which registers a builder for each scene in place of the scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Step runs one frame: Start for behaviours not yet started, Update, due invokes and
    /// coroutines, trigger checks, LateUpdate, then any scene load asked for during the frame; Load
    /// rebuilds the scene through its builder and holds Awake until the builder returns.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator steps;
            public double due;
            public float repeat;
            public int frame;
            public bool done;
        }

        internal static readonly List<Routine> routines = new List<Routine>();
        internal static Scene activeScene;
        internal static string sceneToLoad;

        static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        static readonly List<MonoBehaviour> waitingForAwake = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static bool building;
        static int frame;

        /// <summary>
        /// Clears everything, registers the scenes in build order and loads the first.
        /// </summary>
        public static void Begin(params (string name, Action build)[] buildOrder)
        {
            foreach (GameObject gameObject in GameObject.live.ToArray())
            {
                Object.Destroy(gameObject);
            }

            routines.Clear();
            touching.Clear();
            scenes.Clear();
            scenes.AddRange(buildOrder);
            Time.now = 0;
            Time.timeScale = 1f;
            Load(buildOrder[0].name);
        }

        /// <summary>
        /// One frame of the given length, in Unity's order.
        /// </summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;

            foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => !behaviour.started))
            {
                behaviour.started = true;

                if (behaviour && Send(behaviour, "Start") is IEnumerator steps)
                {
                    behaviour.StartCoroutine(steps);
                }
            }

            Broadcast("Update");

            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.done && routine.owner && routine.frame < frame && Time.now >= routine.due)
                {
                    Run(routine);
                }
            }

            routines.RemoveAll(routine => routine.done || !routine.owner);
            // Triggers are checked after Update and the invokes and coroutines; in Unity they come
            // from the physics step, which runs before Update.
            CheckTriggers();
            Broadcast("LateUpdate");

            if (sceneToLoad != null)
            {
                Load(sceneToLoad);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (building)
            {
                waitingForAwake.Add(behaviour);
            }
            else
            {
                Send(behaviour, "Awake");
            }
        }

        internal static void Schedule(MonoBehaviour owner, string method, float time, float repeat)
        {
            routines.Add(new Routine { owner = owner, method = method, due = Time.now + time, repeat = repeat, frame = frame });
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits scaled time.
        /// </summary>
        internal static void Resume(Routine routine)
        {
            routine.frame = frame;

            if (!routine.steps.MoveNext())
            {
                routine.done = true;
                return;
            }

            routine.due = Time.now + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0f);
        }

        static void Run(Routine routine)
        {
            if (routine.steps != null)
            {
                Resume(routine);
                return;
            }

            routine.done = routine.repeat < 0f;
            routine.due += routine.repeat;
            routine.frame = frame;
            Send(routine.owner, routine.method);
        }

        /// <summary>
        /// All that DontDestroyOnLoad did not keep goes; the scene's objects wake once its builder
        /// has returned, then every behaviour hears OnLevelWasLoaded.
        /// </summary>
        static void Load(string name)
        {
            sceneToLoad = null;

            foreach (GameObject gameObject in GameObject.live.ToArray().Where(gameObject => !gameObject.kept && !gameObject.transform.parent))
            {
                Object.Destroy(gameObject);
            }

            int index = scenes.FindIndex(scene => scene.name == name);
            activeScene = new Scene(name, index);
            building = true;
            scenes[index].build();
            building = false;

            foreach (MonoBehaviour behaviour in waitingForAwake.ToArray().Where(behaviour => behaviour))
            {
                Send(behaviour, "Awake");
            }

            waitingForAwake.Clear();
            Broadcast("OnLevelWasLoaded");
        }

        /// <summary>
        /// OnTriggerEnter, on the behaviours of both objects, for each two boxes that begin to
        /// overlap.
        /// </summary>
        static void CheckTriggers()
        {
            // Unity raises OnTriggerEnter only when a trigger collider and a Rigidbody are
            // involved and also sends OnTriggerStay and OnTriggerExit; here any two overlapping
            // boxes on active objects fire it, and only the enter message is sent.
            List<BoxCollider> colliders = Components().OfType<BoxCollider>().ToList();
            HashSet<(BoxCollider, BoxCollider)> overlapping = new HashSet<(BoxCollider, BoxCollider)>();

            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!colliders[i].Overlaps(colliders[j]))
                        continue;

                    overlapping.Add((colliders[i], colliders[j]));

                    if (touching.Contains((colliders[i], colliders[j])))
                        continue;

                    foreach ((BoxCollider self, BoxCollider other) in new[] { (colliders[i], colliders[j]), (colliders[j], colliders[i]) })
                    {
                        foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        {
                            Send(behaviour, "OnTriggerEnter", other);
                        }
                    }
                }
            }

            touching = overlapping;
        }

        static List<Component> Components()
        {
            return GameObject.live.Where(gameObject => gameObject.activeSelf).SelectMany(gameObject => gameObject.components).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Components().OfType<MonoBehaviour>().Where(behaviour => behaviour.enabled).ToList();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => behaviour))
            {
                Send(behaviour, message);
            }
        }

        /// <summary>
        /// Calls the message by reflection, private ones included, if the script has it.
        /// </summary>
        static object Send(MonoBehaviour target, string message, params object[] args)
        {
            Type type = target.GetType();

            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }
}
