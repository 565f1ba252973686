// Stand-in for the Unity engine: the headless player loop, scene and prefab registry, blank scene content, coroutines and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Headless
    {
        internal sealed class SceneData
        {
            public string name;
            public int handle;
            public bool loaded = true;
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Type[]> prefabDefs = new Dictionary<string, Type[]>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static Action bundleScene = () => { };
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> pendingLoads = new List<Action>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        static readonly SceneData ddolScene = new SceneData { name = "DontDestroyOnLoad", handle = -1 };
        static int sceneHandles;
        internal static int AssetMode;

        /// <summary>Seconds of app time that each frame advances the clock.</summary>
        public static float FrameTime = 0.05f;
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Everything Debug wrote, in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>The exceptions that script callbacks and coroutines threw (logged; the loop went on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Raised once a frame after the scripts' updates and coroutines (tweens run here).</summary>
        public static event Action Frame;

        static Headless() { Reset(); }

        // ---- registration by the host ----
        public static void RegisterScene(string name, params Type[] rootScripts) { scenes[name] = () => CreateRoots(rootScripts); }
        /// <summary>A scene laid out by the host: the build makes its objects, with their scripts and the values the scene gives them.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        /// <summary>The root scripts of a room scene that a loaded asset bundle holds.</summary>
        public static void RegisterBundleScene(params Type[] rootScripts) { bundleScene = () => CreateRoots(rootScripts); }
        /// <summary>A room scene laid out by the host: the build makes its objects, with their scripts and the values the scene gives them.</summary>
        public static void RegisterBundleScene(Action build) { bundleScene = build; }
        public static void RegisterPrefab(string path, params Type[] rootScripts) { prefabDefs[path] = rootScripts; prefabBuilds.Remove(path); prefabs.Remove(path); }
        /// <summary>A prefab whose content beyond its root scripts the host lays out (children and their values).</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build, params Type[] rootScripts) { RegisterPrefab(path, rootScripts); prefabBuilds[path] = build; }
        /// <summary>Marks objects whose children the host laid out: Transform.Find gives null for a child missing under them, as Unity does.</summary>
        public static void LaidOut(params Transform[] objects) { foreach (var t in objects) t.childrenLaidOut = true; }
        static readonly Dictionary<string, Action<GameObject>> prefabBuilds = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);

        internal static GameObject LoadPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab) return prefab;
            Type[] scripts;
            if (!prefabDefs.TryGetValue(path, out scripts)) return null;
            AssetMode++;
            try
            {
                prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), scripts);
                Action<GameObject> build;
                if (prefabBuilds.TryGetValue(path, out build)) build(prefab);
            }
            finally { AssetMode--; }
            prefabs[path] = prefab;
            return prefab;
        }

        /// <summary>Destroys every object and forgets the loop's state: a fresh start for the next run.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => !g.destroyed && g.transform.parentValue == null).ToArray()) DestroyNow(g);
            foreach (var g in objects.Concat(prefabs.Values).ToArray())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); pendingLoads.Clear();
            prefabs.Clear(); loadedScenes.Clear();
            activeScene = new SceneData { name = "", handle = ++sceneHandles };
            loadedScenes.Add(activeScene);
            QuitRequested = false;
            FrameCount = 0;
            PlayerPrefs.Forget();
            Time.time = 0;
            Time.deltaTime = FrameTime;
            Frame = null;
        }

        // ---- the frame loop ----
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) StepOnce();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                StepOnce();
            }
            return condition();
        }

        static void StepOnce()
        {
            Fetch.WaitFrame(FrameTime);
            FrameCount++;
            Time.deltaTime = FrameTime;
            foreach (var b in behaviours.ToArray())
            {
                if (!b.running || b.started) continue;
                b.started = true;
                var result = CallMessage(b, "Start");
                if (result is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            foreach (var b in behaviours.ToArray()) if (b.running && b.started) CallMessage(b, "Update");
            foreach (var b in behaviours.ToArray()) if (b.running && b.started) CallMessage(b, "LateUpdate");
            RunInvokes();
            // Coroutines resume here, after LateUpdate and the invokes. Unity resumes a coroutine
            // that yielded null or WaitForSeconds after the Update calls and before LateUpdate. So
            // a LateUpdate that reads what a coroutine set sees it in the same frame in Unity but
            // one frame later here.
            RunCoroutines();
            try { Frame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
            pendingDestroy.Clear();
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var load in loads) load();
            Time.time += FrameTime;
        }

        // ---- objects and components ----
        internal static void Register(GameObject go)
        {
            go.scene = activeScene;
            objects.Add(go);
        }

        internal static Component NewComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        /// <summary>Awake, OnEnable and OnDisable for the objects under go, as their active and enabled state now says.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    CallMessage(b, "Awake");
                }
                bool run = active && b.enabledValue && !b.destroyed;
                if (run && !b.running)
                {
                    b.running = true;
                    CallMessage(b, "OnEnable");
                }
                else if (!run && b.running)
                {
                    b.running = false;
                    CallMessage(b, "OnDisable");
                    if (!active && b is MonoBehaviour mb) StopCoroutines(mb, null);
                }
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.go);
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Headless).Assembly; }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsLiteral
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        /// <summary>Scene content is made blank on first use: the null reference fields of a script get blank objects named after them.</summary>
        internal static void FillBlanks(Component c)
        {
            if (!(c is MonoBehaviour) || IsEngineType(c.GetType())) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                var ft = f.FieldType;
                var value = f.GetValue(c);
                if (ft == typeof(string)) { if (value == null) f.SetValue(c, ""); continue; }
                if (ft.IsArray) { if (value == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (value == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                if (!typeof(Object).IsAssignableFrom(ft) || (value is Object o && o)) continue;
                // Unity leaves an unassigned serialized reference field null. Here an Object field
                // that is null or destroyed gets a value from Blank instead: a matching component
                // under the same root or in the same scene, or else a new child object or asset
                // named after the field. Code that checks such a field for null therefore goes the
                // other way than it would in Unity.
                var blank = Blank(ft, f.Name, c);
                if (blank != null) f.SetValue(c, blank);
            }
        }

        static Object Blank(Type ft, string name, Component owner)
        {
            if (ft.IsAbstract || ft.IsInterface) return null;
            // A text asset is content of its own: a field that names none stays null.
            if (ft == typeof(TextAsset)) return null;
            if (typeof(Component).IsAssignableFrom(ft) && !IsEngineType(ft))
            {
                if (owner.go.isAsset) return null;
                var root = owner.transform;
                while (root.parentValue != null) root = root.parentValue;
                var own = root.go.GetComponentsInChildren<Component>(true).FirstOrDefault(ft.IsInstanceOfType);
                if (own != null) return own;
                // A scene's references stay within that scene, as in Unity.
                foreach (var b in behaviours)
                    if (!b.destroyed && !b.go.isAsset && b.go.scene == owner.go.scene && ft.IsInstanceOfType(b)) return b;
            }
            if (ft == typeof(GameObject) || ft == typeof(Object) || typeof(Component).IsAssignableFrom(ft))
            {
                var child = new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject) || ft == typeof(Object)) return child;
                return child.GetComponent(ft);
            }
            if (ft == typeof(Texture2D) || ft == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (ft == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            var asset = (Object)Activator.CreateInstance(ft, true);
            asset.name = name;
            return asset;
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                go.transform.parentValue = null;
                DestroyTree(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.go);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.running) { b.running = false; CallMessage(b, "OnDisable"); }
                if (b.awoken) CallMessage(b, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var root = go.transform;
            while (root.parentValue != null) root = root.parentValue;
            SetScene(root, ddolScene);
        }

        static void SetScene(Transform t, SceneData s)
        {
            t.go.scene = s;
            foreach (var c in t.children) SetScene(c, s);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            int assetMode = AssetMode;
            AssetMode = 0;
            try
            {
                var copy = CopyTree(source.transform, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                foreach (var pair in map)
                    if (pair.Value is Component to && !(to is Transform)) FillBlanks(to);
                if (parent != null) copy.transform.SetParent(parent, false);
                else Refresh(copy);
            }
            finally { AssetMode = assetMode; }
            return map[original];
        }

        static GameObject CopyTree(Transform from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.go.name) { layer = from.go.layer, tag = from.go.tag };
            go.activeSelfValue = from.go.activeSelfValue;
            var t = (RectTransform)go.transform;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            t.sizeDelta = ((RectTransform)from).sizeDelta;
            t.childrenLaidOut = from.childrenLaidOut;
            map[from.go] = go;
            map[from] = t;
            foreach (var c in from.go.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var nc = NewComponent(c.GetType(), go);
                    if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                    map[c] = nc;
                }
            foreach (var child in from.children)
            {
                if (child.go.destroyed) continue;
                var cc = CopyTree(child, map);
                cc.transform.parentValue = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            IEnumerable<FieldInfo> fields;
            if (IsEngineType(from.GetType()))
            {
                var list = new List<FieldInfo>();
                for (var t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetFields(AnyInstance | BindingFlags.DeclaredOnly));
                fields = list;
            }
            else fields = SerializedFields(from.GetType());
            foreach (var f in fields)
            {
                if (f.IsInitOnly && !IsEngineType(from.GetType())) continue;
                var v = f.GetValue(from);
                // Each UnityEvent field of the copy gets a new, empty event of the same type, so
                // listeners set on the source are not carried over. Unity's Instantiate copies an
                // event's persistent listeners, remapping references into the cloned hierarchy.
                if (v is Events.UnityEventBase ev) v = Activator.CreateInstance(ev.GetType(), true);
                f.SetValue(to, Remap(v, map));
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : v; }
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            return v;
        }

        // ---- scenes ----
        /// <summary>The live components of type T in the loaded scenes, active or not.</summary>
        public static T[] FindObjects<T>() where T : Component
        {
            return LiveObjects().SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }
        public static T FindObject<T>() where T : Component { return FindObjects<T>().FirstOrDefault(); }

        internal static GameObject[] LiveObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }

        internal static IEnumerable<GameObject> Roots(SceneData s)
        {
            return objects.Where(g => !g.destroyed && !g.isAsset && g.scene == s && g.transform.parentValue == null).ToArray();
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            pendingLoads.Add(() => { LoadNow(name, additive); op.isDone = true; });
            return op;
        }

        static void LoadNow(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                if (!AssetBundle.AnyLoaded)
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                    return;
                }
                // Once any bundle is loaded, a name with no registered scene builds the one
                // registered bundle scene, whatever the name. Unity loads only a scene that a
                // loaded bundle holds and otherwise logs the error above.
                build = bundleScene;
            }
            if (!additive)
            {
                foreach (var s in loadedScenes.ToArray())
                {
                    foreach (var g in Roots(s)) DestroyNow(g);
                    s.loaded = false;
                    loadedScenes.Remove(s);
                    SceneManagement.SceneManager.RaiseUnloaded(s);
                }
            }
            var scene = new SceneData { name = name, handle = ++sceneHandles };
            loadedScenes.Add(scene);
            var previous = activeScene;
            activeScene = scene;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            if (additive) activeScene = previous;
        }

        static void CreateRoots(Type[] scripts)
        {
            foreach (var type in scripts) new GameObject(type.Name, type);
        }

        internal static void UnloadScene(SceneData s, AsyncOperation op)
        {
            pendingLoads.Add(() =>
            {
                op.isDone = true;
                foreach (var g in Roots(s)) DestroyNow(g);
                s.loaded = false;
                loadedScenes.Remove(s);
                if (activeScene == s) activeScene = loadedScenes.FirstOrDefault() ?? new SceneData { name = "", handle = ++sceneHandles };
                SceneManagement.SceneManager.RaiseUnloaded(s);
            });
        }

        // ---- messages, invokes, coroutines ----
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) return m;
            return null;
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        internal static object CallMessage(Component c, string name)
        {
            MethodInfo m;
            var key = (c.GetType(), name);
            if (!messageCache.TryGetValue(key, out m)) messageCache[key] = m = IsEngineType(c.GetType()) && !(c is MonoBehaviour) ? null : FindMethod(c.GetType(), name, 0);
            if (m == null) return null;
            return Call(() => m.Invoke(c, null));
        }

        static object Call(Func<object> f)
        {
            try { return f(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (!i.owner.go.activeInHierarchy) continue;
                if (i.repeat > 0) i.at += Math.Max(i.repeat, FrameTime); else invokes.Remove(i);
                CallMessage(i.owner, i.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines)
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more) { co.done = true; return; }
            var y = co.routine.Current;
            co.yieldFrame = FrameCount;
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
            if (y is IEnumerator nested) co.waiting = StartCoroutine(co.owner, nested, null);
            else co.waiting = y;
        }

        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame >= FrameCount) return false;
            switch (co.waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-4f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine nested: return nested.done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waiting;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Ready treats this yield like any unknown value, so the coroutine resumes in the next frame's
    /// coroutine pass. In Unity it resumes at the end of the same frame, after rendering.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        internal Func<bool> poll;
        public bool isDone { get { return done || (poll != null && poll()); } internal set { done = value; } }
        /// <summary>
        /// Progress reads only 0 or 1 here, while Unity reports values in between as a load runs.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    /// <summary>
    /// Unlike Unity, deltaTime is always Headless.FrameTime, and time grows by that amount once per
    /// stepped frame. No wall clock, time scale or maximum delta stands behind either value, so
    /// repeated runs see the same times.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Unity sends these calls to its console and log file. Here each call appends a line "Kind:
    /// message" to Headless.Log, so Debug.LogWarning("low") adds "Warning: low". The line is also
    /// printed to standard output unless the HEADLESS_QUIET environment variable is set, and
    /// LogException also adds the exception to Headless.Exceptions.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception)
        {
            Headless.Exceptions.Add(exception);
            Write("Exception", exception);
        }
        static void Write(string kind, object message)
        {
            var line = kind + ": " + message;
            lock (Headless.Log) Headless.Log.Add(line);
            if (Environment.GetEnvironmentVariable("HEADLESS_QUIET") == null) Console.WriteLine(line);
        }
    }
}
