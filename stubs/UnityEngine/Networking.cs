// Stand-in for the Unity engine: WWW, WWWForm, UnityWebRequest, asset bundles and PlayerPrefs (real HTTP, file:// and files; headless).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class Fetch
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        public readonly Task task;
        public byte[] bytes = new byte[0];
        public string error;
        public long responseCode;

        static readonly List<Task> inFlight = new List<Task>();

        /// <summary>While requests are in flight, a frame lasts as long in real time as on the clock, so that they can answer.</summary>
        internal static void WaitFrame(float seconds)
        {
            Task[] pending;
            lock (inFlight) { inFlight.RemoveAll(t => t.IsCompleted); pending = inFlight.ToArray(); }
            if (pending.Length > 0) Task.WaitAny(pending, TimeSpan.FromSeconds(seconds));
        }

        public Fetch(string url, HttpContent post)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    {
                        var path = Uri.UnescapeDataString(url.Substring(7));
                        if (File.Exists(path)) { bytes = File.ReadAllBytes(path); responseCode = 200; }
                        else error = "Couldn't open file " + path;
                        return;
                    }
                    using (var response = post == null ? await client.GetAsync(url) : await client.PostAsync(url, post))
                    {
                        responseCode = (long)response.StatusCode;
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) error = responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
            });
            lock (inFlight) inFlight.Add(task);
        }
        public bool done { get { return task.IsCompleted; } }
        public void Wait() { task.Wait(); }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Fetch fetch;
        public WWW(string url) { this.url = url; fetch = new Fetch(url, null); }
        public WWW(string url, WWWForm form) { this.url = url; fetch = new Fetch(url, new FormUrlEncodedContent(form.fields)); }
        public string url { get; private set; }
        public bool isDone { get { return fetch.done; } }
        public override bool keepWaiting { get { return !fetch.done; } }
        public float progress { get { return fetch.done ? 1 : 0; } }
        public string error { get { fetch.Wait(); return fetch.error; } }
        public byte[] bytes { get { fetch.Wait(); return fetch.bytes; } }
        public string text { get { var b = bytes; return Encoding.UTF8.GetString(b).TrimStart('\uFEFF'); } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        public void Dispose() { }
    }

    /// <summary>A bundle keeps its bytes; its assets are the prefabs the host registered under their names.</summary>
    public sealed class AssetBundle : Object
    {
        static int loaded;
        bool unloaded;
        public byte[] bytes { get; private set; }
        internal static bool AnyLoaded { get { return loaded > 0; } }
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0) return null;
            loaded++;
            return new AssetBundle { bytes = binary };
        }
        /// <summary>
        /// The bundle's bytes are ignored: the asset comes from the host's prefabs by name, whereas
        /// Unity loads it from the bundle's own content.
        /// </summary>
        public Object LoadAsset(string name) { return Headless.LoadPrefab(name); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloaded) return;
            unloaded = true;
            loaded--;
        }
    }

    /// <summary>Kept in a file in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static Dictionary<string, string> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        internal static void Forget() { values = null; }
        static void Save() { File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values)); }
        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
        /// <summary>
        /// Every set writes the whole file at once, whereas Unity writes PlayerPrefs to disk on
        /// PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        public static bool HasKey(string key) { return Get(key) != null; }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static string GetString(string key) { var v = Get(key); return v != null && v.StartsWith("s:") ? v.Substring(2) : ""; }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key) { var v = Get(key); int i; return v != null && v.StartsWith("i:") && int.TryParse(v.Substring(2), out i) ? i : 0; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
    }
}

namespace UnityEngine.Networking
{
    public sealed class DownloadHandler
    {
        readonly Fetch fetch;
        internal DownloadHandler(Fetch fetch) { this.fetch = fetch; }
        public byte[] data { get { fetch.Wait(); return fetch.bytes; } }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        readonly string url;
        Fetch fetch;
        bool aborted;
        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }
        public AsyncOperation Send()
        {
            fetch = new Fetch(url, null);
            return new AsyncOperation { poll = () => aborted || fetch.done };
        }
        public bool isDone { get { return aborted || (fetch != null && fetch.done); } }
        /// <summary>
        /// Only the flag is set and the fetch keeps running to its end; Unity's Abort stops the
        /// transfer.
        /// </summary>
        public void Abort() { aborted = true; }
        /// <summary>
        /// Before Send this gives null, whereas Unity's UnityWebRequest.Get attaches a buffer
        /// download handler at once.
        /// </summary>
        public DownloadHandler downloadHandler { get { return fetch == null ? null : new DownloadHandler(fetch); } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the request ends; Unity reports the fraction downloaded
        /// so far.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1 : 0; } }
        public string error { get { return aborted ? "Request aborted" : fetch != null && fetch.done ? fetch.error : null; } }
        public long responseCode { get { return fetch != null && fetch.done ? fetch.responseCode : 0; } }
        public void Dispose() { }
    }
}
