// Stand-in for the Unity engine's player loop (Unity engine): the objects of the loaded scenes, the lifecycle
// messages called by name, frames of simulated game time, scene loading and the scene and prefab lists that the
// start registers in place of the editor's build settings and asset files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public sealed class SceneData
    {
        public int buildIndex;
        public string name;
        public bool loaded;
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> sceneList = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> pendingLoads = new List<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static SceneData building;
        static int buildingDepth;
        static readonly List<Component> built = new List<Component>();

        public static readonly SceneData DontDestroyScene = new SceneData { buildIndex = -1, name = "DontDestroyOnLoad", loaded = true };
        public static SceneData ActiveScene;
        public static bool QuitRequested;
        public static event Action EachFrame;
        static readonly List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();

        /// <summary>Runs an action on a later frame, after the given seconds of real time (stand-ins use it for their answers).</summary>
        public static void Later(Action action, float seconds = 0f)
        {
            later.Add(new KeyValuePair<float, Action>(Time.realtimeSinceStartup + Math.Max(seconds, FrameTime / 2f), action));
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); scenes.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); later.Clear();
            sceneList.Clear(); built.Clear();
            building = null; buildingDepth = 0; QuitRequested = false; EachFrame = null;
            scenes.Add(DontDestroyScene);
            ActiveScene = new SceneData { buildIndex = -1, name = "Untitled", loaded = true };
            scenes.Add(ActiveScene);
            Time.Reset(); Input.Reset(); Scheduler.Reset(); Physics.Reset(); Resources.Reset(); PlayerPrefs.Reset();
        }

        static Engine() { Reset(); }

        // ---- registries that the start fills
        public static void RegisterScene(int buildIndex, string name, Action build) { sceneList[buildIndex] = new KeyValuePair<string, Action>(name, build); }
        public static IEnumerable<SceneData> LoadedScenes { get { return scenes.Where(s => s.loaded); } }
        public static IEnumerable<GameObject> Roots(SceneData s)
        {
            return objects.Where(g => g.Alive && g.sceneData == s && g.tr.parentTr == null);
        }

        internal static int SceneIndex(string name)
        {
            foreach (var kv in sceneList) if (kv.Value.Key == name || name.EndsWith("/" + kv.Value.Key)) return kv.Key;
            return -1;
        }
        internal static string SceneName(int index) { return sceneList.ContainsKey(index) ? sceneList[index].Key : null; }

        // ---- building scenes and assets with the lifecycle held back until they are whole
        internal static SceneData SceneForNewObjects() { return buildingDepth > 0 ? building : ActiveScene; }

        /// <summary>Builds prefab assets: objects outside every scene, with no lifecycle until instantiated.</summary>
        public static T BuildAsset<T>(Func<T> build) { return Build(null, build); }

        static T Build<T>(SceneData scene, Func<T> build)
        {
            SceneData outer = building; int mark = built.Count;
            building = scene; buildingDepth++;
            T result;
            try { result = build(); }
            finally { buildingDepth--; building = outer; }
            List<Component> mine = built.GetRange(mark, built.Count - mark);
            built.RemoveRange(mark, built.Count - mark);
            buildingDepth++; building = scene;
            try { foreach (Component c in mine) Serialization.FillPlaceholders(c); }
            finally { buildingDepth--; building = outer; }
            if (scene != null) foreach (Component c in mine.ToArray()) AwakeIfActive(c);
            return result;
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static void ComponentAdded(Component c)
        {
            Serialization.FillDefaults(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
            if (c is Collider) Physics.Add((Collider)c);
            if (buildingDepth > 0) { built.Add(c); return; }
            AwakeIfActive(c);
        }

        static void AwakeIfActive(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !mb.Alive || mb.awoken || mb.go.IsAsset || !mb.go.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.Alive && mb.isEnabled && mb.go.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void Cloned(List<Component> comps)
        {
            foreach (Component c in comps)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) behaviours.Add(mb);
                if (c is Collider) Physics.Add((Collider)c);
            }
            if (buildingDepth > 0) built.AddRange(comps);
            else foreach (Component c in comps) AwakeIfActive(c);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.IsAsset || buildingDepth > 0 && g.sceneData == building) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject x in g.Walk(true)) foreach (Component c in x.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.Alive || mb.go.activeInHierarchy != nowActive) continue;
                if (nowActive)
                {
                    if (!mb.awoken) AwakeIfActive(mb);
                    else if (mb.isEnabled) Call(mb, "OnEnable", null);
                }
                else if (mb.awoken)
                {
                    if (mb.isEnabled) Call(mb, "OnDisable", null);
                    Scheduler.StopAll(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || !mb.go.activeInHierarchy) return;
            Call(mb, mb.isEnabled ? "OnEnable" : "OnDisable", null);
        }

        // ---- destroying
        internal static void QueueDestroy(Object o, float t)
        {
            if (o.destroyQueued) return;
            if (t <= 0f) o.destroyQueued = true;
            pendingDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g != null)
            {
                List<GameObject> all = g.Walk(true).ToList();
                foreach (GameObject x in all) foreach (Component k in x.components.ToArray()) Teardown(k, x.activeInHierarchy);
                foreach (GameObject x in all) x.destroyed = true;
                if (g.tr.parentTr != null) g.tr.parentTr.children.RemoveAll(t => ReferenceEquals(t, g.tr));
                objects.RemoveAll(x => x.destroyed);
            }
            else if (c is Transform) DestroyNow(c.go);
            else if (c != null)
            {
                Teardown(c, c.go.activeInHierarchy);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Teardown(Component c, bool active)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken && !mb.destroyed)
            {
                if (active && mb.isEnabled) Call(mb, "OnDisable", null);
                Call(mb, "OnDestroy", null);
                Scheduler.StopAll(mb);
            }
            c.destroyed = true;
            if (mb != null) behaviours.Remove(mb);
        }

        internal static void KeepOnLoad(Object o)
        {
            GameObject g = o is Component ? ((Component)o).go : o as GameObject;
            if (g == null || g.IsAsset) return;
            if (g.tr.parentTr != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            MoveToScene(g, DontDestroyScene);
        }

        internal static void MoveToScene(GameObject g, SceneData s)
        {
            foreach (GameObject x in g.Walk(true)) x.sceneData = s;
        }

        // ---- finding
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.Alive || g.IsAsset || g.sceneData != null && !g.sceneData.loaded) continue;
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (c.Alive && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- calling messages by name
        static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == argCount || argCount == 0 && x.GetParameters().All(p => p.IsOptional)));
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        public static bool HasMessage(MonoBehaviour mb, string name, int argCount) { return Find(mb.GetType(), name, argCount) != null; }

        /// <summary>Calls a message on a behaviour as the engine would; an exception is logged and the frame goes on.</summary>
        public static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, args ?? m.GetParameters().Select(p => p.DefaultValue).ToArray());
                // An Awake that returns an IEnumerator also runs as a coroutine here, which Unity
                // does not do.
                if (r is System.Collections.IEnumerator && (name == "Start" || name == "Awake" || name == "OnEnable" || name.StartsWith("OnTrigger")))
                    Scheduler.Start(mb, (System.Collections.IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + mb.GetType().Name); return null; }
            try { return m.Invoke(mb, args ?? m.GetParameters().Select(p => p.DefaultValue).ToArray()); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- frames
        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.Alive && mb.awoken && mb.isEnabled && !mb.go.IsAsset && mb.go.activeInHierarchy) yield return mb;
        }

        /// <summary>Runs one frame of 1/60 s of game time.</summary>
        public static void Frame()
        {
            // Each frame adds exactly 1/60 s and ignores Time.fixedDeltaTime, whereas the length
            // of a Unity frame varies.
            Time.Advance(FrameTime);
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> toStart = Running().Where(mb => !mb.started).ToList();
                if (toStart.Count == 0) break;
                foreach (MonoBehaviour mb in toStart)
                    if (!mb.started && mb.Alive && mb.isEnabled && mb.go.activeInHierarchy) { mb.started = true; Call(mb, "Start", null); }
            }
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame, at steps of Time.fixedDeltaTime.
            foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "FixedUpdate", null);
            Physics.Step();
            // Update goes to the behaviours running when the pass begins: one switched on during it waits for the next frame, as in Unity.
            foreach (MonoBehaviour mb in Running().ToList()) if (mb.started && mb.Alive && mb.isEnabled && mb.go.activeInHierarchy) Call(mb, "Update", null);
            Scheduler.Step(false);
            foreach (var a in later.Where(p => p.Key <= Time.realtimeSinceStartup).ToList()) { later.Remove(a); a.Value(); }
            if (EachFrame != null) EachFrame();
            foreach (MonoBehaviour mb in Running()) if (mb.started) Call(mb, "LateUpdate", null);
            Scheduler.Step(true);
            FlushDestroys();
            while (pendingLoads.Count > 0) { Action a = pendingLoads[0]; pendingLoads.RemoveAt(0); a(); }
            Input.EndFrame();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
        public static void Seconds(float s) { Frames(Mathf.CeilToInt(s / FrameTime)); }

        static void FlushDestroys()
        {
            List<KeyValuePair<float, Object>> due = pendingDestroy.Where(p => p.Key <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => p.Key <= Time.time);
            foreach (var p in due) DestroyNow(p.Value);
        }

        /// <summary>Sends a message to every running behaviour, as the engine does for application events.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Running()) Call(mb, message, args.Length == 0 ? null : args);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // ---- scenes
        internal static void RequestLoad(int index, LoadSceneMode mode, AsyncOperation op)
        {
            if (!sceneList.ContainsKey(index)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings"); return; }
            pendingLoads.Add(() => LoadNow(index, mode, op));
        }

        static void LoadNow(int index, LoadSceneMode mode, AsyncOperation op)
        {
            SceneData s = new SceneData { buildIndex = index, name = sceneList[index].Key };
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in scenes.Where(x => x != DontDestroyScene).ToList())
                {
                    foreach (GameObject g in Roots(old).ToList()) DestroyNow(g);
                    old.loaded = false;
                    scenes.Remove(old);
                }
                ActiveScene = s;
            }
            scenes.Add(s);
            s.loaded = true;
            Build<object>(s, () => { sceneList[index].Value(); return null; });
            if (op != null) op.Finish();
        }
    }
}
