// Stand-in for the Unity engine: application, input, screen, resources, cameras, renderers, meshes, materials and physics (headless: they keep their values and draw nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class Application
    {
        /// <summary>The data folder: the environment variable HEADLESS_DATA_PATH, else a folder under the user's local data.</summary>
        public static string persistentDataPath { get { return Folder("HEADLESS_DATA_PATH", "data"); } }
        public static string temporaryCachePath { get { return Folder("HEADLESS_CACHE_PATH", "cache"); } }
        /// <summary>The files shipped with the app: the environment variable HEADLESS_STREAMING_PATH, else a folder under the user's local data.</summary>
        static string Folder(string variable, string fallback)
        {
            var path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "showroom", fallback);
            Directory.CreateDirectory(path);
            return path;
        }
        /// <summary>
        /// Always Linux here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability
        {
            get
            {
                // Any network interface that is up counts as local-area reachability; carrier data
                // is never reported.
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up)
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }
        /// <summary>The URLs the app asked the system to open, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Nothing is opened: the URL is only recorded and logged, where Unity hands it to the
        /// system browser or handler.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only a flag is raised for the host to read; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { Headless.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, whereas Unity reports the size of the actual window or display.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Built from the machine name, whereas Unity derives the identifier from the device's
        /// hardware.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
    }

    /// <summary>The pointer: a test sets what is held down and where; no touches unless set.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; set; }
        public static readonly HashSet<int> ButtonsHeld = new HashSet<int>();
        public static readonly HashSet<int> ButtonsDown = new HashSet<int>();
        public static readonly HashSet<int> ButtonsUp = new HashSet<int>();
        public static bool GetMouseButton(int button) { return ButtonsHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return ButtonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return ButtonsUp.Contains(button); }
        /// <summary>The value of each named axis, as a test sets it (0 when unset).</summary>
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis that was never set gives 0 here, whereas Unity throws an ArgumentException for
        /// an axis name not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return Axes.TryGetValue(axisName, out v) ? v : 0; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Headless.LoadPrefab(path); }
        public static T Load<T>(string path) where T : Object
        {
            var prefab = Headless.LoadPrefab(path);
            if (prefab == null) return null;
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return (T)(Object)prefab;
            // For a component type this uses the stub's GetComponent, which adds the component to
            // the prefab when it is missing, so a missing component never gives null as it does in
            // Unity.
            return typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)prefab.GetComponent(typeof(T)) : null;
        }
        /// <summary>
        /// Nothing is freed, and the operation is finished as soon as it is returned.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class TextAsset : Object
    {
        public string text { get; set; } = "";
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        // Layers have no project settings here: a new name takes the next free layer.
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            // Unity returns -1 for a name with no layer set up, where this stub adds the name as a
            // new layer.
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }
        /// <summary>The camera tagged MainCamera; scene content, so a blank one is made on first use.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Headless.LiveObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.transform.go.Find(typeof(Camera)) is Camera c && c.enabled) return c;
                // When no enabled camera tagged MainCamera is found this makes one, whereas
                // Unity's Camera.main returns null.
                var made = new GameObject("Main Camera") { tag = "MainCamera" };
                return made.AddComponent<Camera>();
            }
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var t = transform;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
            float y = (pos.y / Screen.height * 2 - 1) * tan;
            return new Ray(t.position, t.rotation * new Vector3(x, y, 1));
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (p.z == 0) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            float x = p.x / (p.z * tan * Screen.width / Screen.height), y = p.y / (p.z * tan);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, p.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class Skybox : Behaviour
    {
        Material mat;
        // A blank skybox material, as scene content is blank.
        public Material material { get { return mat ?? (mat = new Material(Shader.Find("Skybox/6 Sided")) { name = name }); } set { mat = value; } }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var kv in source.values) values[kv.Key] = kv.Value; name = source.name; }
        public Shader shader { get; set; }
        T Get<T>(string name, T fallback) { object v; return values.TryGetValue(name, out v) ? (T)v : fallback; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetColor(string name, Color value) { values[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetFloat(string name, float value) { values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, new Vector4(0, 0, 0, 0)); }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
        public void SetTextureScale(string name, Vector2 value) { values[name + "_ST.scale"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST.offset"] = value; }
        internal override Object CloneAsset() { return new Material(this); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(vertices[0], Vector3.zero);
                foreach (var v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        /// <summary>
        /// Both do nothing: the stub keeps no normals, and bounds are worked out from the vertices
        /// on every read.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        /// <summary>
        /// mergeSubMeshes is ignored and every mesh goes into one triangle list, whereas Unity
        /// keeps one submesh per instance when it is false; only vertices, uv and triangles are
        /// kept.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            var tris = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = verts.Count;
                foreach (var v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                uvs.AddRange(ci.mesh.uv);
                foreach (var t in ci.mesh.triangles) tris.Add(start + t);
            }
            vertices = verts.ToArray();
            uv = uvs.ToArray();
            triangles = tris.ToArray();
        }
        internal override Object CloneAsset()
        {
            return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone() };
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshValue;
        public Mesh sharedMesh { get { return meshValue; } set { meshValue = value; } }
        /// <summary>
        /// The same mesh as sharedMesh is returned, whereas Unity's mesh getter makes the renderer
        /// its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get { return meshValue ?? (meshValue = new Mesh { name = name }); } set { meshValue = value; } }
    }

    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        public Material material
        {
            get { if (mats == null || mats.Length == 0) mats = new[] { new Material(Shader.Find("Standard")) { name = name } }; return mats[0]; }
            set { if (mats == null || mats.Length == 0) mats = new[] { value }; else mats[0] = value; }
        }
        /// <summary>
        /// Both share one array here, whereas Unity's material getter gives the renderer its own
        /// copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { if (mats == null) { var m = material; } return mats; } set { mats = value; } }
        public Bounds bounds
        {
            get
            {
                var mf = gameObject.Find(typeof(MeshFilter)) as MeshFilter;
                var local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                var e = local.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }
    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
    public class Collider2D : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 point { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    /// <summary>Nothing is rendered or simulated here, so a ray hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return default(RaycastHit2D); }
    }

    /// <summary>Java classes exist only on Android; this platform is not Android, so the calls do nothing.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
    }
}
