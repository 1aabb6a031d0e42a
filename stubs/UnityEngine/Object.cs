// Stand-in for the Unity engine, not the engine: the objects and components that the game's
// scripts use, with only the members that they call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// A destroyed object counts as null, as it does in Unity.
        /// </summary>
        public static implicit operator bool(Object target)
        {
            return !ReferenceEquals(target, null) && !target.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? ReferenceEquals(a, b) : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the object and its components, not its children.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;

            foreach (Component component in original.components.Where(component => !(component is Transform)))
            {
                copy.Attach(component.Clone());
            }

            return copy;
        }

        /// <summary>
        /// Takes effect at once: the object leaves its parent, lookups skip it, its invokes and
        /// coroutines stop, and its children go with it.
        /// </summary>
        public static void Destroy(Object target)
        {
            target.destroyed = true;

            if (target is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }

            GameObject gameObject = (GameObject)target;
            GameObject.live.Remove(gameObject);

            foreach (Component each in gameObject.components)
            {
                each.destroyed = true;
            }

            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }

            gameObject.transform.parent?.children.Remove(gameObject.transform);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        /// <summary>
        /// The oldest live one, or null.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The live ones, oldest first.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.live.SelectMany(gameObject => gameObject.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
            transform = Attach(new Transform());
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Attach(new T());
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Awake runs at once, or after the scene's builder has returned while one runs.
        /// </summary>
        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            component.started = false;
            components.Add(component);

            if (component is MonoBehaviour behaviour)
            {
                Engine.Awake(behaviour);
            }

            return component;
        }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Schedule(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            foreach (Engine.Routine routine in Engine.routines.Where(routine => routine.owner == this && routine.method == methodName))
            {
                routine.done = true;
            }
        }

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine started = new Engine.Routine { owner = this, steps = routine };
            Engine.routines.Add(started);
            Engine.Resume(started);
        }
    }

    /// <summary>
    /// The world position is the parent's position plus localPosition; rotation and scale do not
    /// carry to children.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parent ? parent.children.IndexOf(this) : 0;
        }

        /// <summary>
        /// Keeps the world position, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent.children.Add(this);
            position = worldPosition;
        }
    }
}
