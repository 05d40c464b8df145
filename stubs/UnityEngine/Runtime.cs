// Stand-in for Unity's player loop and runtime services (Time, Input, KeyCode, Debug, Application,
// Screen, coroutines, AsyncOperation): plain replacement that runs the MonoBehaviour lifecycle the way
// Unity does, frame by frame, so the game's code runs without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop: lifecycle messages, coroutines, destruction and scene loads.</summary>
    internal static class Player
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Component> Live = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        internal static readonly List<Action> EndOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            // As on quit: the scene's objects first, then those kept by DontDestroyOnLoad.
            foreach (GameObject root in Roots.OrderBy(r => r.persistent).ToArray()) DestroyNow(root);
            Roots.Clear(); Live.Clear(); coroutines.Clear(); toDestroy.Clear(); EndOfFrame.Clear();
        }

        /// <summary>The most derived method of that name (public or not) taking these parameters, if any.</summary>
        internal static MethodInfo Message(Type type, string name, params Type[] parameters)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
            return messages[(type, name)] = m;
        }

        /// <summary>Sends a message if the component declares it; an exception is logged, as Unity does.</summary>
        internal static object Call(Component c, string name)
        {
            MethodInfo m = Message(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (!Live.Contains(c)) Live.Add(c);
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.isActiveAndEnabled && !c.enableCalled && !c.destroyed)
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Call(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down a tree whose activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            Walk(go, now);
        }
        static void Walk(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active) Activate(c);
                else { Deactivate(c); StopCoroutines(c, x => true); }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_Active) Walk(child.gameObject, active);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj == null) return;
            toDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                // Parents first: an OnDestroy may still move its children away (back to a pool).
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                Roots.Remove(go);
                go.transform.destroyed = go.destroyed = true;
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Deactivate(c);
            StopCoroutines(c, x => true);
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            Live.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) co.Stop();
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then the end of frame.</summary>
        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            // Those made by a Start are started too, before this frame's updates, as in Unity.
            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in Live.ToArray())
                    if (!c.started && !c.destroyed && c is Behaviour b && b.isActiveAndEnabled)
                    {
                        c.started = any = true;
                        if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                    }
            }
            Component[] live = Live.ToArray();
            // One fixed step a frame, none while time stands still (timeScale 0), as in Unity.
            if (Time.timeScale > 0) Each(live, "FixedUpdate");
            Each(live, "Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.Ready()) co.Advance();
            coroutines.RemoveAll(c => c.done);
            Each(live, "LateUpdate");
            foreach (Action a in EndOfFrame.ToArray()) { EndOfFrame.Remove(a); a(); }
            foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }
        static void Each(Component[] live, string message)
        {
            foreach (Component c in live)
                if (c.started && !c.destroyed && c is Behaviour b && b.isActiveAndEnabled) Call(c, message);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Component owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        float resumeAt;

        internal void Stop() { done = true; }

        internal bool Ready()
        {
            if (owner == null || !((Behaviour)owner).gameObject.activeInHierarchy) { done = true; return false; }
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= resumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.done;
                default: return true;
            }
        }

        internal void Advance()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return; }
            waitFor = routine.Current;
            if (waitFor is WaitForSeconds s) resumeAt = Time.time + s.seconds;
            else if (waitFor is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.seconds;
            else if (waitFor is IEnumerator nested) waitFor = Player.StartCoroutine((MonoBehaviour)owner, nested);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public static class Time
    {
        public const float Step = 1f / 60f;
        public static float timeScale = 1f;
        /// <summary>
        /// Frame never reads this, so FixedUpdate runs once a frame whatever it is set to, unlike
        /// Unity, where it sets the fixed step length and so how many FixedUpdates a frame gets.
        /// </summary>
        public static float fixedDeltaTime = Step;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>Simulated, like every clock here: it advances one step a frame.</summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Every frame lasts exactly Step of unscaled time, unlike Unity, which measures the real
        /// frame time; at timeScale 0.5, deltaTime is 1/120 and time gains that much each frame.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            unscaledTime += Step;
            time += deltaTime;
        }
        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = Step;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0;
        }
    }

    /// <summary>
    /// Only these keys exist, and their numeric values count up from 0 in this order (Space is 5),
    /// unlike Unity's KeyCode, where each key has a fixed code (Space is 32), so ints cast to keys
    /// don't match Unity.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
        Mouse0, Mouse1
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> pending = new List<(KeyCode, bool)>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>A press or release fed by the host or a test; it takes effect at the next frame.</summary>
        internal static void Feed(KeyCode key, bool press) => pending.Add((key, press));
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var (key, press) in pending)
            {
                if (press && held.Add(key)) down.Add(key);
                if (!press && held.Remove(key)) up.Add(key);
            }
            pending.Clear();
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pending.Clear(); }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host and the tests.</summary>
        internal static readonly List<string> Lines = new List<string>();
        internal static int errorCount;
        static void Write(string prefix, object message)
        {
            string line = prefix + message;
            Lines.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) { errorCount++; Write("Error: ", message); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) { errorCount++; Write("Exception: ", exception); }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer
    }

    public static class Application
    {
        /// <summary>Set by the host or a test: the game's folder (Game), as the project's Assets folder.</summary>
        public static string dataPath = "";
        /// <summary>
        /// Empty until the host sets it, unlike Unity, which supplies a per-user writable folder.
        /// </summary>
        public static string persistentDataPath = "";
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        /// <summary>
        /// Always reports LinuxPlayer whatever machine runs it, unlike Unity, which reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the current window or screen size and
        /// follows its changes.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
}
