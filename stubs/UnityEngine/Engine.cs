// Stand-in for the Unity player loop: object registry, messages, activation, destruction and frames (Unity is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed && !g.m_Template).ToArray(); }
        internal static IEnumerable<GameObject> Roots() { return LiveObjects().Where(g => g.transform.parent == null); }

        internal static void SetTemplate(GameObject go, bool template)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                GameObject g = t.m_GameObject;
                if (g.m_Template == template) continue;
                g.m_Template = template;
                if (template) s_Objects.Remove(g); else s_Objects.Add(g);
            }
        }

        // ---- reflection: Unity messages are found on the runtime type, private and inherited included ----
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType());
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo best = null;
            int bestScore = -1;
            for (Type t = type; t != null && best == null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1) continue;
                    int score = ps.Length == 0 ? (arg == null ? 3 : 2)
                              : (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)) ? (arg == null ? 2 : 3) : 1;
                    if (score > bestScore) { best = m; bestScore = score; }
                }
            }
            s_Methods[key] = best;
            return best;
        }

        /// <summary>Calls m with arg when it takes a parameter (converted if it is a number), else without; logs exceptions like Unity.</summary>
        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    object a = arg;
                    if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                    else if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && !pt.IsEnum) a = Convert.ChangeType(a, pt);
                    args = new[] { a };
                }
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object CallMessage(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name, arg);
            return m == null ? null : Invoke(b, m, arg);
        }

        /// <summary>SendMessage: every MonoBehaviour on an active object that has the method gets it.</summary>
        internal static bool Deliver(GameObject go, string name, object arg)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy || string.IsNullOrEmpty(name)) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour mb)) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, arg);
                if (m == null) continue;
                any = true;
                object r = Invoke(mb, m, arg);
                if (r is IEnumerator e && mb.isActiveAndEnabled) Scheduler.Start(mb, e);
            }
            return any;
        }

        // ---- activation: Awake on first activation, OnEnable/OnDisable as activeInHierarchy && enabled changes ----
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b) || c.m_Destroyed) return;
            GameObject go = c.m_GameObject;
            if (go == null || go.m_Template || go.m_Building || go.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                CallMessage(b, "Awake");
                if (b.m_Destroyed || go.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            if (!active) Scheduler.StopAll(b);
            bool want = active && b.m_Enabled;
            if (want && !b.m_EnableNotified) { b.m_EnableNotified = true; CallMessage(b, "OnEnable"); }
            else if (!want && b.m_EnableNotified) { b.m_EnableNotified = false; CallMessage(b, "OnDisable"); }
        }
        internal static void RefreshTree(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                foreach (Component c in t.m_GameObject.m_Components.ToArray()) Refresh(c);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                Transform[] all = go.transform.SelfAndDescendants().ToArray();
                foreach (Transform t in all)
                    foreach (Component c in t.m_GameObject.m_Components.ToArray()) NotifyDestroy(c);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                foreach (Transform t in all)
                {
                    t.m_GameObject.m_Destroyed = true;
                    foreach (Component c in t.m_GameObject.m_Components) c.m_Destroyed = true;
                    s_Objects.Remove(t.m_GameObject);
                }
            }
            else if (obj is Transform tr) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead: " + tr.name); }
            else if (obj is Component c)
            {
                NotifyDestroy(c);
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        static void NotifyDestroy(Component c)
        {
            if (c.m_Destroyed || !(c is MonoBehaviour b)) return;
            Scheduler.StopAll(b);
            if (b.m_EnableNotified) { b.m_EnableNotified = false; CallMessage(b, "OnDisable"); }
            if (b.m_Awoken) CallMessage(b, "OnDestroy");
        }
        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 4 && s_DestroyQueue.Count > 0; pass++)
            {
                var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0) break;
                foreach (var p in due) s_DestroyQueue.Remove(p);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        // ---- finding ----
        internal static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) parts.Insert(0, t.m_GameObject.name);
            return string.Join("/", parts);
        }
        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool anchored = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || go.m_Template || (!includeInactive && !go.activeInHierarchy)) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null; i--, t = t.parent)
                    if (t.m_GameObject.name != parts[i]) break;
                if (i < 0 && (!anchored || t == null)) return go;
            }
            return null;
        }

        // ---- the frame ----
        internal static void RunFrame(float dt)
        {
            try
            {
                Time.Advance(dt);
                Scheduler.Phase = Scheduler.PhaseStart;
                AssetStore.ProcessPendingLoads();
                RunStarts();
                Scheduler.Phase = Scheduler.PhaseUpdate;
                // Start, Update and LateUpdate are the only per-frame messages here; Unity also
                // sends FixedUpdate and OnGUI.
                ForEachBehaviour(b => CallMessage(b, "Update"));
                Scheduler.Phase = Scheduler.PhaseCoroutines;
                Scheduler.RunCoroutines();
                foreach (GameObject go in LiveObjects())
                    if (go.activeInHierarchy) foreach (Component c in go.m_Components.ToArray()) (c as Animation)?.Tick(Time.deltaTime);
                Scheduler.Phase = Scheduler.PhaseLateUpdate;
                ForEachBehaviour(b => CallMessage(b, "LateUpdate"));
                Scheduler.Phase = Scheduler.PhaseEndOfFrame;
                Scheduler.RunEndOfFrame();
                // Queued destructions run after the end-of-frame coroutines, so those coroutines
                // still see objects destroyed earlier in the frame; Unity destroys them before
                // rendering, ahead of WaitForEndOfFrame.
                ProcessDestroys();
            }
            finally { Scheduler.Phase = Scheduler.PhaseIdle; }
        }
        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var todo = new List<MonoBehaviour>();
                foreach (GameObject go in LiveObjects())
                    foreach (Component c in go.m_Components)
                        if (c is MonoBehaviour b && b.m_Awoken && !b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) todo.Add(b);
                if (todo.Count == 0) return;
                foreach (MonoBehaviour b in todo)
                {
                    if (b.m_Started || b.m_Destroyed || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    if (CallMessage(b, "Start") is IEnumerator e) Scheduler.Start(b, e);
                }
            }
        }
        static void ForEachBehaviour(Action<MonoBehaviour> call)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour b && b.m_Started) list.Add(b);
            foreach (MonoBehaviour b in list)
                if (!b.m_Destroyed && b.isActiveAndEnabled) call(b);
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_DestroyQueue.Clear();
            Scheduler.Clear();
            AssetStore.ClearPending();
            Time.Reset();
        }

        internal static void LoadLevelNow(string name, bool additive)
        {
            if (!AssetStore.HasScene(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it is not in the assets."); return; }
            if (!additive)
            {
                foreach (GameObject root in Roots().ToArray())
                    if (!root.m_DontDestroy) DestroyNow(root);
                Application.s_LoadedLevelName = name;
            }
            AssetStore.BuildScene(name);
            if (!additive)
                foreach (GameObject go in LiveObjects())
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is MonoBehaviour b && b.m_Awoken) CallMessage(b, "OnLevelWasLoaded", AssetStore.SceneIndex(name));
        }
    }

    /// <summary>The entry for the host program and tests: start the engine, load scenes, run frames, look at the world.</summary>
    public static class EngineHost
    {
        public static string AssetsDirectory { get; private set; }

        /// <summary>Reads the assets (every *.txt of scenes and prefabs under assetsDir), clears the world and sets time to 0; PlayerPrefs are kept.</summary>
        public static void Start(string assetsDir)
        {
            AssetsDirectory = assetsDir;
            Engine.Reset();
            AssetStore.Load(assetsDir);
        }
        /// <summary>Clears objects, pending work, time and PlayerPrefs (the assets stay read).</summary>
        public static void ResetAll()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            Application.s_QuitRequested = false;
        }
        /// <summary>Application.LoadLevel done at once.</summary>
        public static void LoadLevel(string sceneName) { Engine.LoadLevelNow(sceneName, false); }
        public static void RunFrame(float deltaTime) { Engine.RunFrame(deltaTime); }
        public static IEnumerable<GameObject> AllObjects() { return Engine.LiveObjects(); }
        /// <summary>The object by full path "A/B/C" or by name; active ones only unless includeInactive.</summary>
        public static GameObject FindByPath(string pathOrName, bool includeInactive = false) { return Engine.FindByPath(pathOrName, includeInactive); }
        public static string PathOf(GameObject go) { return Engine.PathOf(go); }
        /// <summary>WWW requests still running.</summary>
        public static int PendingRequests { get { return WWW.s_Pending; } }
        /// <summary>Blocks until no WWW request is running or the timeout passes; true when none is left.</summary>
        public static bool WaitForRequests(int millisecondsTimeout) { return WWW.WaitAll(millisecondsTimeout); }
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }
    }
}
