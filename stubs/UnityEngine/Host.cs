// Stand-in for the Unity engine's player loop (the engine is not here): Host is what a program driving the game calls
// (scene builders, frames, keys, data folder, platform, log); Engine keeps the objects, lifecycle calls, coroutines,
// invokes, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DesktopRacingData");

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static string DataPath { get { return dataPath; } set { dataPath = value; PlayerPrefs.cache = null; } }
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string SystemLanguage { get; set; } = "English";
        public static Action<string> Log { get; set; } = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects { get { return Engine.objects.Where(g => !g.asset).ToList(); } }

        public static void KeyDown(KeyCode k) { Input.next.Add(k); Input.held.Add(k); }
        public static void KeyUp(KeyCode k) { Input.nextUp.Add(k); Input.held.Remove(k); }
        public static void Press(KeyCode k) { KeyDown(k); Input.release.Add(k); }

        /// <summary>Makes the object a prefab: out of the scene (no lifecycle, not found, kept across loads);
        /// Instantiate makes live copies. Call it before adding components.</summary>
        public static GameObject Prefab(GameObject go) { go.asset = true; return go; }

        /// <summary>Ends the run as Unity does at quit: the live scripts get OnDisable.</summary>
        public static void Quit()
        {
            // Only OnDisable is sent here. A quitting Unity player also sends OnApplicationQuit
            // before it and OnDestroy after it.
            QuitRequested = true;
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.enabled = false;
        }

        public static void Run(float seconds) { for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Frame(); }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time.realtimeSinceStartup += deltaTime;
            float dt = deltaTime * Time.timeScale;
            Time.time += dt;
            Time.deltaTime = dt;
            Engine.Starts();
            Engine.fixedAccumulator += dt;
            Time.inFixed = true;
            // Runs every fixed step that the frame's scaled time allows, with no cap like Unity's
            // Time.maximumDeltaTime, so one long Frame call can run many FixedUpdates.
            while (Engine.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Engine.fixedAccumulator -= Time.fixedDeltaTime;
                Engine.Each("FixedUpdate");
            }
            Time.inFixed = false;
            Engine.Each("Update");
            Engine.Invokes();
            Engine.Routines(false);
            Engine.Each("LateUpdate");
            Engine.Routines(true);
            Engine.EndOfFrame();
            Input.EndFrame();
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 3; pass++) // OnDestroy code may make new objects
                foreach (GameObject g in Engine.objects.ToList()) if (g.transform.parent == null) Engine.DestroyNow(g);
            foreach (GameObject g in Engine.objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.routines.Clear(); Engine.invokes.Clear(); Engine.destroyQueue.Clear();
            Engine.pendingLevel = null; Engine.batch = null; Engine.pendingAsync = null; Engine.fixedAccumulator = 0;
            scenes.Clear();
            Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.held.Clear(); Input.next.Clear(); Input.nextUp.Clear(); Input.release.Clear(); Input.BeginFrame();
            PlayerPrefs.cache = null;
            Application.loadedLevelName = "";
            Platform = RuntimePlatform.WindowsPlayer; SystemLanguage = "English"; QuitRequested = false;
        }
    }

    internal static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public string name; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public int frame; public float until; public bool done; }
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static List<GameObject> batch;
        internal static string pendingLevel;
        internal static AsyncOperation pendingAsync;
        internal static float fixedAccumulator;

        // ---- lifecycle ----
        internal static void Created(GameObject go) { objects.Add(go); batch?.Add(go); }

        internal static IDisposable Batch()
        {
            if (batch != null) return new Done(null);
            batch = new List<GameObject>();
            return new Done(() => { var b = batch; batch = null; foreach (GameObject g in b) Awaken(g); });
        }
        sealed class Done : IDisposable { readonly Action a; public Done(Action a) { this.a = a; } public void Dispose() { a?.Invoke(); } }

        /// Awake (and OnEnable) for the object's components that have not had it, when the object is active.
        internal static void Awaken(GameObject go)
        {
            if (batch != null) { if (!batch.Contains(go)) batch.Add(go); return; }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed || !go.activeInHierarchy) continue;
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Call(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(Transform root, List<GameObject> was)
        {
            foreach (Transform t in root.Tree().ToList())
            {
                GameObject g = t.gameObject;
                bool now = g.activeInHierarchy, before = was.Contains(g);
                if (now && !before)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray())
                        if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
                    Awaken(g);
                }
                if (!now && before) foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                        StopRoutines(mb, null);
                    }
            }
        }

        internal static void Starts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        internal static void Each(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, method);
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>()
                .Concat(type == typeof(GameObject) ? objects.Where(g => g.activeInHierarchy) : Enumerable.Empty<Object>());
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static MethodInfo Method(Type type, string name, bool hasArg)
        {
            MethodInfo[] ms;
            if (!methods.TryGetValue((type, name), out ms))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
                methods[(type, name)] = ms = list.ToArray();
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
        }

        internal static object Invoke(object target, string name, object arg)
        {
            MethodInfo m = Method(target.GetType(), name, arg != null);
            if (m == null) return null;
            return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        /// Calls the method by name whatever its visibility; an exception is logged as Unity does. False when there is no such method.
        internal static bool Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), name, arg != null);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) StartRoutine(mb, e, null);
            }
            catch (Exception ex) { LogException(ex is TargetInvocationException t ? t.InnerException : ex); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            var r = new Routine { owner = owner, name = name };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            if (e == null) return null;
            r.stack.Push(e);
            routines.Add(r);
            Step(r);
            return new Coroutine { routine = r };
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines) if (r.owner == (object)owner && (name == null || r.name == name)) r.done = true;
        }

        static void Step(Routine r)
        {
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); r.done = true; break; }
                if (r.done) break;
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) r.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y; r.frame = Time.frameCount;
                if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
                return;
            }
            routines.Remove(r);
            foreach (Routine p in routines.Where(p => !p.done && p.wait is Coroutine c && c.routine == r).ToList()) Step(p);
        }

        internal static void Routines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed) { r.done = true; routines.Remove(r); continue; }
                object w = r.wait;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w is WaitForEndOfFrame ? false
                    : w is WaitForSeconds ? Time.frameCount > r.frame && Time.time >= r.until
                    : w is Coroutine c ? c.routine.done
                    : w is AsyncOperation op ? op.isDone
                    : Time.frameCount > r.frame;
                if (ready) Step(r);
            }
        }

        internal static void Invokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i); else i.at += i.rate;
                Call(i.owner, i.method);
            }
        }

        // ---- destroy and scenes ----
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Tree().Reverse().ToList())
                {
                    GameObject g = t.gameObject;
                    bool act = g.activeInHierarchy;
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, act);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component c && !(c is Transform)) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && active) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                StopRoutines(mb, null);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void EndOfFrame()
        {
            foreach (var d in destroyQueue.ToArray())
                if (Time.time >= d.Value) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            // An async load always completes at its third end of frame, whatever the scene. Its
            // progress reads 0.3, then 0.6, then jumps to 1 with isDone set. Unity's load finishes
            // when the scene has actually loaded.
            if (pendingAsync != null && ++pendingAsync.frames >= 3)
            {
                Load(pendingAsync.level);
                pendingAsync.progress = 1f; pendingAsync.isDone = true; pendingAsync = null;
            }
            else if (pendingAsync != null) pendingAsync.progress = Math.Min(0.9f, pendingAsync.frames * 0.3f);
            if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; Load(l); }
        }

        static void Load(string level)
        {
            foreach (GameObject g in objects.ToList())
                if (g.transform.parent == null && !g.keep && !g.asset) DestroyNow(g);
            destroyQueue.RemoveAll(d => !d.Key);
            Application.loadedLevelName = level;
            using (Batch()) Host.scenes[level]();
        }

        internal static bool CanLoad(string level)
        {
            if (Host.scenes.ContainsKey(level)) return true;
            Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            return false;
        }
    }
}
