// Stands in for Unity's player loop: EngineLoop (frames, SynchronizationContext), object world bookkeeping, Time, DeviceLog.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static float FrameTime = 1f / 30f;
        public static int PendingIO;
        public static event Action Updating;
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static LoopContext context = new LoopContext();
        internal static Thread loopThread;

        public static void Reset()
        {
            foreach (var r in World.roots.ToArray()) World.MarkDestroyed(r);
            World.roots.Clear(); World.destroyQueue.Clear(); World.behaviours.Clear(); World.coroutines.Clear();
            World.delays.Clear(); World.tracked.Clear();
            while (posted.TryDequeue(out _)) { }
            Time.ResetClock();
            Input.ResetState();
            DeviceLog.Clear();
            AssetStore.ClearCache();
            PlayerPrefs.Unload();
            SceneManagement.SceneManager.ResetScene();
            context = new LoopContext();
            loopThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void Post(Action action) { if (action != null) posted.Enqueue(action); }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Step()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
            loopThread = Thread.CurrentThread;
            if (Volatile.Read(ref PendingIO) > 0) Thread.Sleep((int)(FrameTime * 1000));
            // Unlike Unity, which measures each frame's duration, every Step advances the clock by
            // the fixed FrameTime, so deltaTime is always FrameTime times timeScale.
            Time.Advance(FrameTime);
            Input.NextFrame();
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out var a); n--) World.Guard(a);
            World.DriveCanvases();
            World.StartPhase();
            // FixedUpdate runs exactly once per Step here, whereas Unity runs it zero or more
            // times per frame, paced by fixedDeltaTime.
            World.Message(m => m.FixedUpdate);
            Physics2D.Tick(Time.deltaTime);
            World.Message(m => m.Update);
            var u = Updating;
            if (u != null) foreach (Action h in u.GetInvocationList()) World.Guard(h);
            World.RunCoroutines(false);
            World.RunDelays();
            World.Message(m => m.LateUpdate);
            World.RunCoroutines(true);
            World.FlushDestroyQueue();
            World.DriveCanvases();
        }

        sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => EngineLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == loopThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    EngineLoop.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public static class DeviceLog
    {
        public static List<string> Lines = new List<string>();
        public static void Write(string line)
        {
            Console.WriteLine("device: " + line);
            lock (Lines) Lines.Add(line);
        }
        internal static void Clear() { lock (Lines) Lines.Clear(); }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; deltaTime = dt * scale;
            time += deltaTime; unscaledTime += dt;
        }
        internal static void ResetClock() { time = unscaledTime = deltaTime = unscaledDeltaTime = 0; frameCount = 0; scale = 1f; }
    }

    // Bookkeeping of the one world: scene roots, lifecycle messages, coroutines, destroy queue.
    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(float due, Action action)> delays = new List<(float, Action)>();
        internal static readonly List<Component> tracked = new List<Component>(); // colliders, bodies, cameras
        internal static GameObject pendingOwner;

        internal sealed class Msgs
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        }
        static readonly Dictionary<Type, Msgs> msgCache = new Dictionary<Type, Msgs>();
        static Msgs MsgsOf(Type t)
        {
            if (!msgCache.TryGetValue(t, out var m))
                msgCache[t] = m = new Msgs
                {
                    Awake = FindMethod(t, "Awake", 0), OnEnable = FindMethod(t, "OnEnable", 0), Start = FindMethod(t, "Start", 0),
                    Update = FindMethod(t, "Update", 0), LateUpdate = FindMethod(t, "LateUpdate", 0), FixedUpdate = FindMethod(t, "FixedUpdate", 0),
                    OnDisable = FindMethod(t, "OnDisable", 0), OnDestroy = FindMethod(t, "OnDestroy", 0),
                };
            return m;
        }
        // The most derived declaration, private included, as Unity finds messages.
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) return mi;
            return null;
        }
        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Any message returning IEnumerator is started as a coroutine here, including
                // Awake, Update and OnEnable, while Unity runs only certain messages, such as
                // Start, as coroutines.
                if (r is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }
        internal static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        internal static Component NewComponent(Type type, GameObject owner)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Cannot add component of type " + type);
            var prev = pendingOwner;
            pendingOwner = owner;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.go = owner;
                return c;
            }
            finally { pendingOwner = prev; }
        }
        internal static void Register(Component c)
        {
            if (c is Collider2D || c is Rigidbody2D || c is Camera || c is Canvas) tracked.Add(c);
        }

        internal static void AwakeEnable(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Call(mb, MsgsOf(mb.GetType()).Awake);
            }
            if (mb.enabledFlag && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, MsgsOf(mb.GetType()).OnEnable);
            }
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, MsgsOf(mb.GetType()).OnDisable);
        }
        internal static void Activate(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy || go.destroyed) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && go.activeInHierarchy) AwakeEnable(mb);
            foreach (var ch in go.transform.children.ToArray()) if (ch.go.activeSelfFlag) Activate(ch.go);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
            foreach (var ch in go.transform.children.ToArray()) if (ch.go.activeSelfFlag) Deactivate(ch.go);
        }
        internal static void JoinScene(GameObject go)
        {
            go.inScene = true;
            foreach (var ch in go.transform.children) JoinScene(ch.go);
        }
        internal static IEnumerable<GameObject> AllSceneObjects()
            => roots.ToArray().Where(r => r.inScene).SelectMany(r => r.Descendants(true));

        internal static void Delay(float t, Action a) => delays.Add((Time.time + t, a));

        internal static void DriveCanvases() { foreach (var c in tracked.OfType<Canvas>().ToArray()) if (c.go.inScene) c.Drive(); }
        internal static void StartPhase()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.onEnabled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, MsgsOf(mb.GetType()).Start);
                }
        }
        internal static void Message(Func<Msgs, MethodInfo> pick)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.onEnabled && mb.started && !mb.destroyed)
                {
                    var m = pick(MsgsOf(mb.GetType()));
                    if (m != null) Call(mb, m);
                }
        }
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || (!endOfFrame && co.steppedFrame == Time.frameCount)) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.Stop(); continue; }
                co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
        internal static void RunDelays()
        {
            foreach (var d in delays.ToArray())
                if (Time.time >= d.due) { delays.Remove(d); Guard(d.action); }
        }

        internal static void FlushDestroyQueue()
        {
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.inScene && go.activeInHierarchy) Deactivate(go);
                foreach (var g in go.Descendants(true).ToArray())
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, MsgsOf(mb.GetType()).OnDestroy);
                if (go.destroyed) return;
                var p = go.transform.parentT;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                    if (mb.awoken) Call(mb, MsgsOf(mb.GetType()).OnDestroy);
                }
                comp.go?.components.Remove(comp);
                Unmark(comp);
            }
            else obj.destroyed = true;
        }
        internal static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) Unmark(c);
            foreach (var ch in go.transform.children) MarkDestroyed(ch.go);
        }
        static void Unmark(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) foreach (var co in mb.coroutines.ToArray()) co.Stop();
            tracked.Remove(c);
        }
    }
}
