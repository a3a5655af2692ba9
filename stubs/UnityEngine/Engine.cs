// Stand-in for the engine's player loop: object registry, component messages, coroutines, time and logging.
// A host or test drives it with Engine.Frame / Engine.Run and clears it with Engine.Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<Object> s_objects = new List<Object>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> s_destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static float s_fixedAccumulator;

        /// <summary>Actions a host or a stand-in queues to run at the start of the next frame (scene loads, downloads).</summary>
        internal static readonly List<Action> s_nextFrame = new List<Action>();

        /// <summary>Runs frames until the given number of seconds of unscaled time have passed.</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Mathf.Max(1, Mathf.CeilToInt(seconds / deltaTime - 1e-4f));
            Run(frames, deltaTime);
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>Runs until the condition holds or the limit of frames is reached; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Frame(deltaTime);
            return condition();
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Networking.UnityWebRequest.Pump();
            Time.BeginFrame(deltaTime);
            foreach (Action a in s_nextFrame.ToArray()) { s_nextFrame.Remove(a); a(); }
            RunStarts();
            s_fixedAccumulator += Time.deltaTime;
            float scaledDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && s_fixedAccumulator >= Time.fixedDeltaTime)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                // deltaTime is swapped to fixedDeltaTime for FixedUpdate, as in Unity, but
                // Time.time keeps its frame value here, while Unity reports Time.fixedTime from
                // inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = scaledDelta;
            Broadcast("Update");
            RunInvokes();
            StepCoroutines(false);
            Broadcast("LateUpdate");
            // OnGUI is broadcast once per frame here, while Unity calls OnGUI once for each GUI
            // event, usually more than once a frame (a layout pass and then a repaint, plus input
            // events).
            Broadcast("OnGUI");
            StepCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Clears every object, scene, coroutine, input and time value, for a new test or run.</summary>
        public static void Reset()
        {
            // Objects are destroyed as a scene unload would, so their OnDisable and OnDestroy take off what they hooked.
            foreach (GameObject go in AllGameObjects().Where(g => g.transform.parent == null))
            {
                try { DestroyNow(go); } catch (Exception) { }
            }
            foreach (Object o in s_objects.ToArray()) o.m_destroyed = true;
            s_objects.Clear(); s_startQueue.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear(); s_nextFrame.Clear();
            s_fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            SystemInfo.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Debug.Messages.Clear();
            ResetHooks?.Invoke();
        }

        /// <summary>Other stand-ins hook their own state clearing here.</summary>
        public static event Action ResetHooks;

        internal static void Register(Object o) { s_objects.Add(o); }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (Object o in s_objects.ToArray())
            {
                if (o.m_destroyed || !type.IsInstanceOfType(o)) continue;
                if (o is GameObject go && !go.activeInHierarchy) continue;
                if (o is Component c && (c.gameObject == null || !c.gameObject.activeInHierarchy)) continue;
                yield return o;
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects() { return s_objects.OfType<GameObject>().Where(g => !g.m_destroyed).ToArray(); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return s_methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name (public or private, up the class chain); returns whether it exists.</summary>
        internal static bool SendMessage(Object target, string name, object arg = null)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            object result = Call(target, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, name);
            return true;
        }

        static object Call(Object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                SendMessage(mb, "Awake");
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            SendMessage(mb, "OnEnable");
            if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_startQueue.Add(mb); }
        }

        internal static void ActivateHierarchy(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.m_components.ToArray()) if (!c.m_destroyed) Activate(c);
            foreach (Transform child in t.m_children.ToArray()) ActivateHierarchy(child);
        }

        internal static void DeactivateHierarchy(Transform t)
        {
            if (!t.gameObject.activeSelf && t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed)
                {
                    StopCoroutines(mb, x => true);
                    if (mb.enabled) SendMessage(mb, "OnDisable");
                }
            }
            foreach (Transform child in t.m_children.ToArray()) if (child.gameObject.activeSelf) DeactivateHierarchy(child);
        }

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_startQueued = false;
                    if (mb.m_destroyed || mb.m_started) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb.m_started = true;
                    SendMessage(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Object o in s_objects.ToArray())
                if (o is MonoBehaviour mb && mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    SendMessage(mb, message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_methodName = methodName };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.m_owner == (object)owner && match(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_done = true;
            s_coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); return; }
                IEnumerator top = c.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Finish(c);
                    Debug.LogException(e);
                    return;
                }
                if (!moved)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.m_stack.Push(nested); continue; }
                c.m_wait = y;
                c.m_frame = Time.frameCount;
                if (y is WaitForSeconds ws) c.m_until = Time.time + ws.m_seconds;
                else if (y is WaitForSecondsRealtime wr) c.m_until = Time.realtimeSinceStartup + wr.waitTime;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c.m_wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (y)
            {
                case null: return c.m_frame < Time.frameCount;
                case WaitForSeconds _: return Time.time >= c.m_until - 1e-5f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.m_until - 1e-5f;
                case Coroutine other: return other.m_done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return c.m_frame < Time.frameCount;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        // ---- Invoke ----

        class Invocation { public MonoBehaviour Owner; public string Name; public float Time; }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            s_invokes.Add(new Invocation { Owner = owner, Name = name, Time = UnityEngine.Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name) { s_invokes.RemoveAll(i => i.Owner == (object)owner && (name == null || i.Name == name)); }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i) || UnityEngine.Time.time < i.Time - 1e-5f) continue;
                s_invokes.Remove(i);
                if (!i.Owner.m_destroyed && i.Owner.gameObject.activeInHierarchy) SendMessage(i.Owner, i.Name);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is null || obj.m_destroyed || obj.m_destroyQueued) return;
            if (delay <= 0f) obj.m_destroyQueued = true;
            s_destroyQueue.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in s_destroyQueue.ToArray())
            {
                if (Time.time < entry.time - 1e-5f) continue;
                s_destroyQueue.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, active);
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.m_destroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject.m_components.Remove(comp);
            }
            else
            {
                SendMessage(obj, "OnDisable");
                SendMessage(obj, "OnDestroy");
                obj.m_destroyed = true;
                s_objects.Remove(obj);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.m_awoken)
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (active && mb.enabled) SendMessage(mb, "OnDisable");
                SendMessage(mb, "OnDestroy");
            }
            c.m_destroyed = true;
            s_objects.Remove(c);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Unlike Unity, which reads a real clock, this is the sum of the deltas passed to
        /// Engine.Frame, so it moves only as frames are run; WaitForSecondsRealtime therefore waits
        /// in simulated frames too.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // The scaled delta is dt times timeScale with no cap, while Unity limits
            // Time.deltaTime to Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_frame;
        internal float m_until;
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float m_until;
        public WaitForSecondsRealtime(float time) { waitTime = time; m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_until - 1e-5f;
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_done;
        public bool isDone { get => m_done; internal set { m_done = value; if (value) { progress = 1f; completed?.Invoke(this); } } }
        public float progress { get; internal set; }
        public event Action<AsyncOperation> completed;
    }

    /// <summary>
    /// Unity's LogType also has Assert, between Error and Warning, so the numeric values of
    /// Warning, Log and Exception differ from Unity's.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every message logged, for a host or test to read (a stand-in addition).</summary>
        public static readonly List<(LogType type, string message)> Messages = new List<(LogType, string)>();

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Messages.Add((type, text));
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored in this stub, while Unity uses it to highlight that object
        /// in the editor when the message is selected; the same holds for the LogWarning and
        /// LogError overloads below.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        /// <summary>
        /// Both drawing calls have empty bodies and draw nothing, while Unity draws the line or ray
        /// in the Scene view (and in the Game view with gizmos on) for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
    }
}
