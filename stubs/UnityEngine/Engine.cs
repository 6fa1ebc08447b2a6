// Stand-in for the Unity engine: the frame loop that the host drives, with Time, Input, Cursor,
// Application, Debug, Gizmos and SceneManager. It makes no sound or picture; it prints a line for what would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>What the host calls: register the scene builders, load one, then run frames.</summary>
    public static class Engine
    {
        public const float frameStep = 1 / 60f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static Action<string> log = Console.WriteLine;
        public static bool quit;
        public static string sceneName;
        /// <summary>The size of the last image put on the screen, as "160x144".</summary>
        public static string shown;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string pendingScene;
        internal static int frameCount;
        internal static double time, realtime;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(GameObject obj, double due)> destroys = new List<(GameObject, double)>();
        static bool loading;

        /// <summary>Starts afresh: no scene, time 0, no input, Random seeded.</summary>
        public static void Reset(int seed)
        {
            Random.InitState(seed);
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            time = realtime = frameCount = 0;
            quit = false;
            Input.held.Clear();
            Input.axes.Clear();
            Input.NextFrame();
            Clear();
        }

        static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            Physics.touching.Clear();
            pendingScene = null;
        }

        /// <summary>Builds the scene with its registered builder, then wakes its active objects.</summary>
        public static void Load(string scene)
        {
            Clear();
            sceneName = scene;
            Log("SceneManager", "loads " + scene);
            loading = true;
            scenes[scene]();
            loading = false;
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
                Awaken(root);
        }

        /// <summary>Keeps the object and its children out of the scene: it runs nothing, its clones run.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.inScene = false;
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
                Prefab(child.gameObject);
            return root;
        }

        public static void Frame()
        {
            frameCount++;
            realtime += frameStep;
            time += Time.deltaTime;
            Input.NextFrame();
            Physics.Step();
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started))
                b.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && c.owner.gameObject.live && c.frame < frameCount &&
                    (c.realtime ? realtime : time) >= c.until - 1e-5)
                    Step(c);
            foreach (Animation a in Live<Animation>())
                a.Advance(Time.deltaTime);
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started))
                b.Send("LateUpdate");
            foreach (Camera camera in Live<Camera>())
                foreach (MonoBehaviour b in camera.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isLive))
                    b.Send("OnRenderImage", new RenderTexture(1920, 1080), null);
            foreach (var d in destroys.Where(d => time >= d.due - 1e-5).ToList())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
            if (pendingScene != null)
                Load(pendingScene);
        }

        /// <summary>The enabled components of type T on active objects of the scene, each checked as it is reached.</summary>
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject o in objects.ToList())
                foreach (T c in o.components.OfType<T>().ToList())
                    if (c.isLive) yield return c;
        }

        internal static void Log(string who, string what) => log($"{time,7:0.00} {who}: {what}");

        /// <summary>Awake, once, for each behaviour of the object and its children that is now active.</summary>
        internal static void Awaken(GameObject o)
        {
            if (loading || !o.live) return;
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                b.Send("Awake");
            }
            foreach (Transform child in o.transform.children.ToList())
                Awaken(child.gameObject);
        }

        internal static void Destroy(GameObject obj, float t)
        {
            if (obj != null) destroys.Add((obj, time + t));
        }

        static void Remove(GameObject o)
        {
            o.inScene = false;
            objects.Remove(o);
            coroutines.RemoveAll(c => c.owner.gameObject == o);
            foreach (Transform child in o.transform.children.ToList())
                Remove(child.gameObject);
            o.transform.SetParent(null);
        }

        /// <summary>Runs the routine's first part at once.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name) =>
            coroutines.RemoveAll(c => c.owner == owner && c.name == name);

        /// <summary>Runs the routine to its next yield: null waits a frame, WaitForSeconds scaled time, WaitForSecondsRealtime real time.</summary>
        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.frame = frameCount;
            c.realtime = c.routine.Current is WaitForSecondsRealtime;
            c.until = c.routine.Current is WaitForSeconds wait ? (c.realtime ? realtime : time) + wait.seconds : 0;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => Engine.frameStep * timeScale;
        public static float time => (float)Engine.time;
    }

    public enum KeyCode { Space, Escape }

    /// <summary>The host fills held (keys and buttons by name) and axes before each frame.</summary>
    public static class Input
    {
        public static readonly HashSet<string> held = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> before = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        internal static void NextFrame()
        {
            down = held.Except(before).ToHashSet();
            up = before.Except(held).ToHashSet();
            before = held.ToHashSet();
        }

        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        /// <summary>Ends the host's loop.</summary>
        public static void Quit()
        {
            Engine.Log("Application", "quits");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
