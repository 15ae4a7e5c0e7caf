/*
 * Stand-in for the Unity engine, not the engine itself: the frame loop as Unity runs scripts, and
 * the services the game scripts call (Application, Input, Time, Debug). The host registers a
 * loader for each level, loads the first one and calls Frame; each frame lasts 0.02 s.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// The host's builders of the levels, by name; a builder makes the level's objects.
        /// </summary>
        public static readonly Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static string pendingLevel;
        static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        /// <summary>
        /// Empties the scene, builds the named level and wakes its scripts.
        /// </summary>
        public static void Load(string level)
        {
            foreach (var gameObject in scene.ToArray())
            {
                SendAll(gameObject, "OnDestroy");
                gameObject.destroyed = true;
            }
            scene.Clear();
            Physics.touching.Clear();
            pendingLevel = null;
            Application.loadedLevelName = level;
            levels[level]();
            foreach (var gameObject in scene.ToArray())
            {
                Wake(gameObject);
            }
        }

        /// <summary>
        /// Start, FixedUpdate, one physics step, Update, then the frame's destroys and level load.
        /// </summary>
        public static void Frame()
        {
            StartNew();
            foreach (var behaviour in Running())
            {
                Send(behaviour, "FixedUpdate");
            }
            Physics.Step();
            StartNew();
            foreach (var behaviour in Running())
            {
                Send(behaviour, "Update");
            }
            foreach (var target in destroying.ToArray())
            {
                Remove(target);
            }
            destroying.Clear();
            Input.previous = Input.held;
            if (pendingLevel != null)
            {
                Load(pendingLevel);
            }
        }

        static IEnumerable<MonoBehaviour> Running() => scene.ToArray()
            .SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray())
            .Where(b => b.enabled);

        static void StartNew()
        {
            foreach (var behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        internal static void Wake(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToArray())
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
            foreach (var child in gameObject.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        static void Remove(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                {
                    Remove(child.gameObject);
                }
                SendAll(gameObject, "OnDestroy");
                gameObject.transform.Attach(null);
                scene.Remove(gameObject);
            }
            else
            {
                var component = (Component)target;
                Send(component, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        /// <summary>
        /// Calls a script's method by name, private ones too, as Unity's messages do.
        /// </summary>
        internal static void Send(Component target, string message, params object[] arguments)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = target is MonoBehaviour ? target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            }
            method?.Invoke(target, arguments);
        }

        internal static void SendAll(GameObject target, string message, params object[] arguments)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(behaviour, message, arguments);
            }
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        public static bool isWebPlayer => false;

        /// <summary>
        /// Set by Quit; the host ends the program when it sees it.
        /// </summary>
        public static bool quitting { get; private set; }

        public static void LoadLevel(string name)
        {
            Engine.pendingLevel = name;
        }

        public static void Quit()
        {
            quitting = true;
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();

        /// <summary>
        /// The host's part: these buttons and keys are pressed now and held until the next call.
        /// </summary>
        public static void Hold(params string[] names)
        {
            held = new HashSet<string>(names);
            previous = new HashSet<string>();
        }

        public static bool GetButton(string name) => held.Contains(name);

        public static bool GetButtonDown(string name) => held.Contains(name) && !previous.Contains(name);

        public static bool GetKey(KeyCode key) => GetButton(key.ToString());

        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }
}
