// A stand-in for the Unity engine, not the engine itself: only the members that the scripts and the
// console host call, with one frame run in the engine's order, no rendering and one plain physics
// step (each Rigidbody moves by its velocity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name;

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.kept = true;
        }

        /// <summary>
        /// Only a GameObject is destroyed here; a Component argument is ignored, whereas Unity
        /// destroys that component.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            (obj as GameObject)?.Destroy();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Message("Awake");
                behaviour.Message("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A method name that no behaviour defines does nothing here, while Unity's default
        /// SendMessage reports an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Message(methodName, value);
            }
        }

        internal void Destroy()
        {
            if (destroyed)
                return;
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Destroy();
            }
            SendMessage("OnDisable");
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.parent = null;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The includeInactive flag is ignored here, unlike Unity, which skips inactive objects
        /// when it is false.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.components.OfType<T>()
                .Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        // The engine's messages are found by name, private or public.
        internal void Message(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && !destroyed)
            {
                var args = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // No rotation or scale: a position is the parent's plus the local one.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>
        /// Fixed world axes, whereas Unity's turn with the object's rotation.
        /// </summary>
        public Vector3 right => new Vector3(1, 0, 0);
        public Vector3 up => new Vector3(0, 1, 0);
        public Vector3 forward => new Vector3(0, 0, 1);

        /// <summary>
        /// Only a direct child's exact name matches; Unity's Find also accepts slash-separated
        /// paths.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.FirstOrDefault(c => c.gameObject.name == childName);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(value, max));
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 s frame, whereas Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        Space, Return, F, Q, E, W, A, S, D, K, I, L, O, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        // The keys that the host says are held this frame.
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => heldKeys.Contains(key) && !lastKeys.Contains(key);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Mass 1: a force changes the velocity over one frame.
        public void AddForce(Vector3 force)
        {
            velocity += force * Time.deltaTime;
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            var distance = Vector3.Distance(transform.position, explosionPosition);
            if (distance > 0 && distance < explosionRadius)
            {
                AddForce(away * (explosionForce * (1 - distance / explosionRadius) / distance));
            }
        }
    }

    /// <summary>
    /// Holds values only: no force pulls the bodies together, unlike Unity's spring joint.
    /// </summary>
    public class SpringJoint : Component
    {
        public float spring;
        public Vector3 connectedAnchor;
        public Rigidbody connectedBody;
    }

    public class Collider : Component
    {
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// An unknown parameter reads false silently, whereas Unity's Animator logs a warning that
        /// it does not exist.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Pause only flip isPlaying; no audio plays, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Runs the frames: the host's one call into the engine.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> coroutines =
            new List<(MonoBehaviour, IEnumerator, float)>();

        public static void RunFrame()
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Message("Start");
            }
            Send("FixedUpdate");
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            Send("Update");
            foreach (var coroutine in coroutines.Where(c => c.owner.destroyed || Time.time + Time.deltaTime / 2 >= c.resumeAt).ToArray())
            {
                coroutines.Remove(coroutine);
                if (!coroutine.owner.destroyed)
                    Resume(coroutine.owner, coroutine.routine);
            }
            SceneManagement.SceneManager.LoadPending();
            Input.lastKeys = new HashSet<KeyCode>(Input.heldKeys);
            Time.time += Time.deltaTime;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSeconds;
                coroutines.Add((owner, routine, Time.time + (wait?.seconds ?? Time.deltaTime)));
            }
        }

        static void Send(string message)
        {
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
            {
                behaviour.Message(message);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        // Scenes are not files here: the host registers a builder for each name.
        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            foreach (var root in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToArray())
            {
                root.Destroy();
            }
            // An unregistered name throws KeyNotFoundException here, whereas Unity logs an error
            // for a scene it cannot load.
            var build = builders[pending];
            pending = null;
            build();
        }
    }
}
