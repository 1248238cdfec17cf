// Stand-in for the Unity engine: the player loop. Object registry, lifecycle messages (found by
// reflection, most-derived declaration first), coroutines, destroys, scenes and the clock.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        static int nextHandle;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
        public readonly int handle = ++nextHandle;
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> monos = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static bool anyDestroyed;

        // Scenes
        internal static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active;
        internal static SceneData ddol = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
        static readonly List<Action> sceneOps = new List<Action>();
        static SceneData buildingScene;
        static List<GameObject> buildingCreated;
        internal static int prefabDepth;
        static int holdDepth;
        static List<GameObject> held = new List<GameObject>();

        // Clock
        static readonly Stopwatch watch = Stopwatch.StartNew();
        static double lastReal;
        static double hostClock;
        internal static float time, deltaTime, unscaledTime, unscaledDeltaTime, fixedTime;
        internal static int frameCount;
        internal static bool inFixed;

        /// <summary>
        /// The clock is the host's elapsed seconds scaled by Host.ClockSpeed, so
        /// Time.realtimeSinceStartup follows that speed, unlike Unity, where it is plain wall-clock
        /// time.
        /// </summary>
        internal static double RealClock() => hostClock + (watch.Elapsed.TotalSeconds - lastReal) * Host.ClockSpeed;

        // ---- registry -------------------------------------------------------------------------

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            objects.Add(go);
            if (buildingScene != null)
            {
                go.m_Scene = buildingScene;
                go.m_PendingBuild = true;
                buildingCreated.Add(go);
                return;
            }
            go.m_Scene = ActiveSceneOrDefault();
            if (holdDepth > 0)
            {
                go.m_PendingBuild = true;
                held.Add(go);
            }
        }

        internal static void BeginHold() => holdDepth++;

        /// <summary>Ends a clone: its objects become live and the active ones get Awake/OnEnable in creation order.</summary>
        internal static void EndHold()
        {
            if (--holdDepth > 0)
            {
                return;
            }
            var list = held;
            held = new List<GameObject>();
            foreach (GameObject go in list)
            {
                go.m_PendingBuild = false;
            }
            foreach (GameObject go in list)
            {
                if (!go.m_Destroyed && go.activeInHierarchy)
                {
                    AwakenObject(go);
                }
            }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (!go.m_IsAsset)
            {
                if (c is MonoBehaviour mb) monos.Add(mb);
                if (c is Collider2D col) colliders.Add(col);
                if (c is Rigidbody2D rb) bodies.Add(rb);
            }
            return c;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && IsLive(c.m_GameObject) && c.m_GameObject.activeInHierarchy)
            {
                Awaken(mb);
            }
        }

        static bool IsLive(GameObject go) => !go.m_IsAsset && !go.m_PendingBuild && !go.m_Destroyed;

        internal static IEnumerable<GameObject> LiveObjects() =>
            objects.ToArray().Where(g => !g.m_Destroyed && !g.m_PendingBuild && g.m_Scene != null && g.m_Scene.isLoaded);

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void SetScene(GameObject go, SceneData sd)
        {
            if (go.m_IsAsset || sd == null)
            {
                return;
            }
            go.m_Scene = sd;
            foreach (Transform c in go.m_Transform.m_Children)
            {
                SetScene(c.gameObject, sd);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || go.m_IsAsset)
            {
                return;
            }
            if (go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SetScene(go, ddol);
        }

        // ---- messages and lifecycle ---------------------------------------------------------------

        /// <summary>The message method of t named name: the most-derived declaration (any access), null if none.</summary>
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out MethodInfo found))
            {
                return found;
            }
            for (Type k = t; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                found = k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
            }
            methodCache[(t, name)] = found;
            return found;
        }

        internal static object CallMethod(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>Sends a message; a method returning IEnumerator (e.g. IEnumerator Start) runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            if (CallMethod(mb, name, arg) is IEnumerator e && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                StartCoroutine(mb, e);
            }
        }

        static void Awaken(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (!pendingStart.Contains(mb))
                {
                    pendingStart.Add(mb);
                }
            }
            if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && go.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void AwakenObject(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Awaken(mb);
                }
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (!IsLive(go) || go.activeInHierarchy == was)
            {
                return;
            }
            if (!was)
            {
                foreach (GameObject g in go.Walk(false).ToList())
                {
                    AwakenObject(g);
                }
                return;
            }
            foreach (GameObject g in go.Walk(true).ToList())
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !IsLive(b.m_GameObject) || !mb.m_Awoken)
            {
                return;
            }
            if (mb.enabled)
            {
                Awaken(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        static void RunPendingStarts()
        {
            foreach (MonoBehaviour mb in pendingStart.ToArray())
            {
                if (mb.m_Destroyed)
                {
                    pendingStart.Remove(mb);
                }
                else if (mb.enabled && mb.m_GameObject.activeInHierarchy)
                {
                    pendingStart.Remove(mb);
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>Sends name to every started, enabled behaviour on an active object, in creation order.</summary>
        internal static void Dispatch(string name)
        {
            foreach (MonoBehaviour mb in monos.ToArray())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy && FindMethod(mb.GetType(), name) != null)
                {
                    Send(mb, name);
                }
            }
        }

        // ---- destroy --------------------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                destroyQueue.Add((obj, Time.time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        if (mb.m_Awoken) Send(mb, "OnDestroy");
                        StopCoroutines(mb);
                    }
                    c.m_GameObject.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    anyDestroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (IsLive(go) && go.activeInHierarchy)
            {
                ActivityChanged(go, true);
            }
            List<GameObject> all = go.Walk(true).ToList();
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                        StopCoroutines(mb);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            anyDestroyed = true;
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = destroyQueue.Where(d => d.due <= time + 1e-6f).ToList();
                if (due.Count == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(d => d.due <= time + 1e-6f);
                foreach (var d in due)
                {
                    DestroyNow(d.obj);
                }
            }
            if (anyDestroyed)
            {
                anyDestroyed = false;
                objects.RemoveAll(o => o.m_Destroyed);
                monos.RemoveAll(o => o.m_Destroyed);
                colliders.RemoveAll(o => o.m_Destroyed);
                bodies.RemoveAll(o => o.m_Destroyed);
            }
        }

        // ---- coroutines ----------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = frameCount;
            co.wait = null;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
                object w = co.routine.Current;
                if (w is IEnumerator nested && !(w is CustomYieldInstruction))
                {
                    w = StartCoroutine(co.owner, nested);
                }
                else if (w is WaitForSeconds ws)
                {
                    co.resumeAt = Time.time + ws.m_Seconds;
                }
                co.wait = w;
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null: return true;
                case WaitForSeconds _: return time >= co.resumeAt - 1e-6f;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines(Func<Coroutine, bool> ready, bool oncePerFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && (!oncePerFrame || co.steppedFrame != frameCount) && ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, mb)) co.done = true;
            }
        }

        /// <summary>Runs action on the main thread at the start of the next frame.</summary>
        internal static void Post(Action action) => posts.Enqueue(action);

        // ---- scenes ---------------------------------------------------------------------------------

        internal static SceneData ActiveSceneOrDefault()
        {
            if (active == null)
            {
                active = new SceneData { name = "", isLoaded = true };
                loaded.Add(active);
            }
            return active;
        }

        internal static AsyncOperation QueueLoad(int buildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            sceneOps.Add(() => LoadNow(buildIndex, mode, op));
            return op;
        }

        /// <summary>
        /// The unload always runs at the start of the next frame and completes its operation even
        /// when the scene is the last loaded one; active then becomes null. Unity instead refuses
        /// to unload the last loaded scene and logs an error.
        /// </summary>
        internal static AsyncOperation QueueUnload(SceneData sd)
        {
            var op = new AsyncOperation();
            sceneOps.Add(() =>
            {
                UnloadNow(sd);
                op.Complete();
            });
            return op;
        }

        static void LoadNow(int buildIndex, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToArray())
                {
                    UnloadNow(s);
                }
                active = null;
            }
            var sd = new SceneData { name = registered[buildIndex].name, buildIndex = buildIndex };
            loaded.Add(sd);
            if (active == null)
            {
                active = sd;
            }
            SceneData prevScene = buildingScene;
            List<GameObject> prevCreated = buildingCreated;
            buildingScene = sd;
            buildingCreated = new List<GameObject>();
            try
            {
                // The scene's contents come from the Action registered for that build index, not
                // from a scene asset. Objects created while it runs stay pending until it returns,
                // and only then do they get Awake and OnEnable, in creation order.
                registered[buildIndex].build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            List<GameObject> created = buildingCreated;
            buildingScene = prevScene;
            buildingCreated = prevCreated;
            sd.isLoaded = true;
            foreach (GameObject go in created)
            {
                go.m_PendingBuild = false;
            }
            foreach (GameObject go in created)
            {
                if (!go.m_Destroyed && go.activeInHierarchy)
                {
                    AwakenObject(go);
                }
            }
            op.Complete();
        }

        static void UnloadNow(SceneData sd)
        {
            if (!loaded.Contains(sd))
            {
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.m_Scene == sd && !go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            sd.isLoaded = false;
            loaded.Remove(sd);
            if (active == sd)
            {
                active = loaded.FirstOrDefault();
            }
        }

        // ---- the frame ------------------------------------------------------------------------------

        internal static void Frame()
        {
            double now = watch.Elapsed.TotalSeconds;
            double advance = (now - lastReal) * Host.ClockSpeed;
            lastReal = now;
            hostClock += advance;
            frameCount++;
            // Only the unscaled step is capped at one third of a second, and deltaTime is derived
            // from the capped value. In Unity, unscaledDeltaTime is not capped this way, and
            // deltaTime is bounded by Time.maximumDeltaTime.
            unscaledDeltaTime = (float)Math.Min(advance, 1.0 / 3.0);
            deltaTime = unscaledDeltaTime * Time.timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;

            while (posts.TryDequeue(out Action a))
            {
                Try(a);
            }
            var ops = sceneOps.ToArray();
            sceneOps.Clear();
            foreach (Action op in ops)
            {
                Try(op);
            }
            Input.BeginFrame();
            RunPendingStarts();

            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6f)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixed = true;
                try
                {
                    Dispatch("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                    RunCoroutines(c => c.wait is WaitForFixedUpdate, false);
                }
                finally
                {
                    inFixed = false;
                }
            }

            Physics2D.MouseEvents();
            // Coroutines waiting on null, WaitForSeconds or an operation resume here, before
            // Update. In Unity they resume after all Update calls and before LateUpdate, so code
            // that relies on that order can behave differently.
            RunCoroutines(Ready, true);
            RunPendingStarts();
            Dispatch("Update");
            Dispatch("LateUpdate");
            // Nothing is rendered, so end-of-frame waiters resume right after LateUpdate rather
            // than after rendering as in Unity.
            RunCoroutines(c => c.wait is WaitForEndOfFrame, false);
            ProcessDestroys();
        }

        static void Try(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void SendApplicationQuit() => Dispatch("OnApplicationQuit");

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    Try(() => DestroyGameObject(go));
                }
            }
            objects.Clear();
            monos.Clear();
            colliders.Clear();
            bodies.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            while (posts.TryDequeue(out _)) { }
            registered.Clear();
            loaded.Clear();
            sceneOps.Clear();
            active = null;
            ddol = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            buildingScene = null;
            buildingCreated = null;
            prefabDepth = 0;
            holdDepth = 0;
            held = new List<GameObject>();
            lastReal = watch.Elapsed.TotalSeconds;
            hostClock = 0;
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0;
            frameCount = 0;
            inFixed = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
        }
    }

    /// <summary>
    /// Time.maximumDeltaTime, smoothDeltaTime and the other Unity Time members not declared here
    /// are absent from this stub. The values it does give are all fed by Runtime.Frame.
    /// </summary>
    public static class Time
    {
        public static float time => Runtime.inFixed ? Runtime.fixedTime : Runtime.time;
        public static float deltaTime => Runtime.inFixed ? fixedDeltaTime : Runtime.deltaTime;
        public static float fixedTime => Runtime.fixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime => Runtime.unscaledTime;
        public static float unscaledDeltaTime => Runtime.unscaledDeltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Runtime.frameCount;
        public static float realtimeSinceStartup => (float)Runtime.RealClock();
    }
}
