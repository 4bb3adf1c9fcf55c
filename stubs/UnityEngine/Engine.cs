// Part of the stand-in for the Unity engine: scene loading, frame loop, time, screen, application.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Runner hooks for the player (not Unity API).
    public static class Engine
    {
        public static Action<int> SceneBuilder;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static bool held;
        internal static int pendingScene = -1;
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IReadOnlyList<GameObject> Roots
        {
            get { return roots; }
        }

        public static bool QuitRequested { get; internal set; }

        public static void LoadScene(int index)
        {
            pendingScene = -1;
            DestroyScene();
            Time.timeSinceLevelLoad = 0;
            held = true;
            try
            {
                SceneBuilder?.Invoke(index);
            }
            finally
            {
                held = false;
            }
            foreach (Component c in AllComponents())
            {
                if (c is MonoBehaviour b && !b.awoken)
                    Wake(c);
            }
        }

        // Start of each behaviour that has not started yet; the player calls it before the input of a frame.
        public static void Starts()
        {
            foreach (Component c in AllComponents())
            {
                if (c is MonoBehaviour b && Running(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        public static void Frame()
        {
            Starts();
            List<Component> all = AllComponents();
            foreach (Component c in all)
            {
                if (c is MonoBehaviour b && Running(b) && b.started)
                    Call(b, "Update");
            }
            // FixedUpdate runs exactly once per frame and after Update, unlike Unity, which runs
            // it on a fixed timestep before Update, zero or more times per frame.
            foreach (Component c in all)
            {
                if (c is MonoBehaviour b && Running(b) && b.started)
                    Call(b, "FixedUpdate");
            }
            foreach (Component c in all)
            {
                if (c is MonoBehaviour b && Running(b) && b.GetComponent<Camera>() is Camera cam && cam.enabled)
                    Call(b, "OnPreCull");
            }
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Input.Clear();
            if (pendingScene >= 0)
                LoadScene(pendingScene);
            PlayerPrefs.Flush();
        }

        public static void Flush()
        {
            PlayerPrefs.Flush();
        }

        public static void Reset()
        {
            DestroyScene();
            Time.time = 0;
            Time.timeSinceLevelLoad = 0;
            Input.Clear();
            QuitRequested = false;
            pendingScene = -1;
            PlayerPrefs.Load();
        }

        private static void DestroyScene()
        {
            foreach (GameObject go in roots)
                go.MarkDestroyed();
            roots.Clear();
        }

        private static bool Running(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        // Awake the first time, then OnEnable, for a component whose object is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed || !b.gameObject.activeInHierarchy)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                Call(b, "OnEnable");
        }

        private static void Call(MonoBehaviour b, string name)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in roots.ToArray())
                AddTree(go.transform, list);
            return list;
        }

        private static void AddTree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children)
                AddTree(child, list);
        }

        private static List<Component> AllComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in AllObjects())
                list.AddRange(go.comps);
            return list;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }

        /// <summary>
        /// Fixed at 1/30 of a second, so Time.time grows by exactly that much per Frame call,
        /// unlike Unity, where deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime
        {
            get { return 1f / 30f; }
        }
    }

    public static class Application
    {
        public static bool runInBackground;
        public static int targetFrameRate;

        public static bool isEditor
        {
            get { return false; }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }
    }

    public static class GL
    {
        /// <summary>
        /// The empty body draws and clears nothing, unlike Unity, which clears the current render
        /// target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}
