// Stand-in for UnityEngine (Unity's engine, not available here): the player loop that a host steps — Start,
// Update, coroutines, LateUpdate, end of frame, Invoke timers, deferred Destroy — with Time, yield instructions
// and a main-thread SynchronizationContext so that `await` continues inside the loop as it does in Unity.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: tests step it with a fixed delta, the player in real time.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static MainThreadContext context;

        public static bool inFrame { get; private set; }

        /// <summary>Clears every object, timer and setting: a new, empty player.</summary>
        public static void Reset(string persistentDataPath = null, string dataPath = null)
        {
            foreach (var g in AllGameObjects(true).ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            roots.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear();
            Time.ResetClock();
            Application.ResetSettings(persistentDataPath, dataPath);
            PlayerPrefs.Reload();
            Resources.ClearCache();
            SceneManagement.SceneManager.ResetScenes();
            Physics2D.ResetState();
            ResetHook?.Invoke();
            context = new MainThreadContext(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Other stand-in modules clear their state here on Reset.</summary>
        public static event Action ResetHook;

        /// <summary>Runs one frame that lasts deltaTime seconds (scaled by Time.timeScale for game time).</summary>
        public static void Step(float deltaTime)
        {
            if (context == null) Reset();
            SynchronizationContext.SetSynchronizationContext(context);
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                RunPosted();
                RunStarts();
                // FixedUpdate runs exactly once per stepped frame, with that frame's delta, before
                // the physics step. Unity runs it zero or more times per frame on a fixed timestep
                // of Time.fixedDeltaTime.
                foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
                Physics2D.Simulate();
                foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
                RunInvokes();
                ResumeCoroutines(Wake.Frame);
                RunPosted();
                RunStarts();
                foreach (var b in behaviours.ToArray()) if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
                ResumeCoroutines(Wake.EndOfFrame);
                ProcessDestroys();
            }
            finally { inFrame = false; }
        }

        /// <summary>Steps frames of deltaTime until the condition holds or maxFrames have run; returns the condition.</summary>
        public static bool StepUntil(Func<bool> condition, float deltaTime = 1f / 30f, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Step(deltaTime);
            return condition();
        }

        /// <summary>Steps frames of deltaTime that add up to the given seconds of unscaled time.</summary>
        public static void StepSeconds(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += deltaTime) Step(deltaTime);
        }

        /// <summary>A player message (OnApplicationPause, OnApplicationQuit) sent to every active behaviour, as the player sends it.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.isActiveAndEnabled) { if (arg == null) Send(b, message); else SendWithArg(b, message, arg); }
        }

        /// <summary>Runs continuations that other threads or awaits posted to the main thread.</summary>
        public static void RunPosted() { context?.Drain(); }

        internal static void Post(Action a) { if (context == null) Reset(); context.Post(_ => a(), null); }

        // ---- messages -----------------------------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methodCache[key] = m;
        }

        internal static bool Send(Object target, string message)
        {
            var m = FindMethod(target.GetType(), message, 0);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        internal static bool SendWithArg(Object target, string message, object arg)
        {
            var m = FindMethod(target.GetType(), message, 1) ?? FindMethod(target.GetType(), message, 0);
            if (m == null) return false;
            Invoke(target, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }

        static void Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb && (m.Name == "Start" || m.Name.StartsWith("On"))) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void ComponentRegistered(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
        }

        internal static void ComponentAdded(Component c)
        {
            ComponentRegistered(c);
            if (c.gameObject.activeInHierarchy) Activate(c, true);
        }

        static void Activate(Component c, bool active)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            if (active)
            {
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { Send(b, "OnEnable"); QueueStart(b); }
            }
            else if (b.awoken && b.enabled)
            {
                Send(b, "OnDisable");
                if (b is MonoBehaviour mb) StopAllCoroutines(mb);
            }
            else if (b is MonoBehaviour mb2) StopAllCoroutines(mb2);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (var g in go.transform.Walk(true).ToArray())
            {
                if (g != go && !g.activeSelf) continue;
                if (active && !g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray()) Activate(c, active);
            }
        }

        internal static void QueueStart(Behaviour b)
        {
            if (b.started || b.startQueued) return;
            b.startQueued = true;
            startQueue.Add(b);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var b in list)
                {
                    b.startQueued = false;
                    if (b.started || b.destroyed) continue;
                    if (!b.isActiveAndEnabled) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            return roots.ToArray().Where(r => !r.destroyed).SelectMany(r => r.transform.Walk(includeInactive));
        }

        internal static IEnumerable<Object> AllObjects(bool includeInactive)
        {
            foreach (var g in AllGameObjects(includeInactive))
            {
                yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        /// <summary>Every live object including inactive ones (Resources.FindObjectsOfTypeAll).</summary>
        public static Object[] FindAll(Type type) { return AllObjects(true).Where(type.IsInstanceOfType).ToArray(); }

        // ---- destroy ------------------------------------------------------------------------------------
        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, Time.time + delay)); // processed at the end of a frame, as Unity does
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time + 1e-6f).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time + 1e-6f);
            foreach (var d in due) if (d.obj) d.obj.DestroyNow();
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---- Invoke -------------------------------------------------------------------------------------
        class InvokeTimer { public MonoBehaviour target; public string method; public float at; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new InvokeTimer { target = mb, method = method, at = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.target == mb && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!i.target) { invokes.Remove(i); continue; }
                if (i.at > Time.time + 1e-6f || !i.target.gameObject.activeInHierarchy) continue;
                invokes.Remove(i);
                Send(i.target, i.method);
            }
        }

        // ---- coroutines ---------------------------------------------------------------------------------
        enum Wake { Frame, EndOfFrame }

        internal class CoroutineState
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public IEnumerator root;
            public Coroutine handle;
            public object waiting;
            public float waitUntil;
            public bool done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var st = new CoroutineState { owner = owner, root = routine, handle = new Coroutine() };
            st.stack.Push(routine);
            coroutines.Add(st);
            Advance(st);
            return st.handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            // A string matches any coroutine whose iterator type name contains that method name,
            // however the coroutine was started. Unity's StopCoroutine(string) stops only
            // coroutines that were started with StartCoroutine(string).
            foreach (var st in coroutines.ToArray())
                if (st.owner == owner && (st.handle == routine || st.root == routine || (routine is string s && st.root.GetType().Name.Contains("<" + s + ">"))))
                    Finish(st);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var st in coroutines.ToArray()) if (st.owner == owner) Finish(st);
        }

        static void Finish(CoroutineState st)
        {
            st.done = true;
            st.handle.done = true;
            coroutines.Remove(st);
        }

        static void ResumeCoroutines(Wake phase)
        {
            foreach (var st in coroutines.ToArray())
            {
                if (st.done) continue;
                if (!st.owner) { Finish(st); continue; }
                if (!Ready(st, phase)) continue;
                Advance(st);
            }
        }

        static bool Ready(CoroutineState st, Wake phase)
        {
            var w = st.waiting;
            if (w is WaitForEndOfFrame) return phase == Wake.EndOfFrame;
            if (phase == Wake.EndOfFrame) return false;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds ws: return Time.time >= st.waitUntil - 1e-6f;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                // A yielded Task holds the coroutine until the Task completes. Unity does not
                // treat a Task as a yield instruction and resumes the coroutine on the next frame.
                case System.Threading.Tasks.Task t: return t.IsCompleted;
                default: return true;
            }
        }

        static void Advance(CoroutineState st)
        {
            while (true)
            {
                if (st.stack.Count == 0) { Finish(st); return; }
                var top = st.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(st); return; }
                if (st.done) return;
                if (!moved) { st.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { st.stack.Push(nested); continue; }
                st.waiting = y;
                if (y is WaitForSeconds ws) st.waitUntil = Time.time + ws.seconds;
                return;
            }
        }

        /// <summary>Schedules await continuations on the thread that steps the loop.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            readonly Thread thread;
            public MainThreadContext(Thread thread) { this.thread = thread; }
            public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == thread) d(state);
                else { var done = new ManualResetEventSlim(); Post(s => { d(s); done.Set(); }, state); done.Wait(); }
            }
            public void Drain()
            {
                int n = queue.Count;
                while (n-- > 0 && queue.TryDequeue(out var item))
                {
                    try { item.Item1(item.Item2); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // The step's delta is used as given. Unity clamps deltaTime to Time.maximumDeltaTime,
            // which this stub does not have.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Operations start out done in this stub, so code that yields on one or polls it continues
        /// at once. Unity's operations report false until their work finishes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
