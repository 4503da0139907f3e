// Stand-in for the Unity engine: WWW, AssetBundle and ScriptableObject. WWW reads file paths and file://
// addresses, and http addresses on this machine (the game server stand-in), whose answer is there by the next
// frame (isDone waits for it); any other address fails with an error, as offline. jar:file://<package>!/<entry>
// is an entry of the player's package, as on Android; this player has one package, whose entries under assets/
// are the streaming assets (Application.streamingAssetsPath), as a build packs them. LoadFromCacheOrDownload
// keeps what it loads in the engine's cache (the run's UnityCache folder), known by file name and version. An
// AssetBundle comes from a file: a bundle file that is a JSON object holds its assets as prefab descriptions, one
// member per asset name (as Prefabs reads them); Load gives that prefab, or a placeholder of the asked type for
// any other asset (every asset of a placeholder bundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable, IEngineWait
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string address;
        byte[] data;
        string errorText;
        Task pending;
        AssetBundle bundle;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data) { }

        public WWW(string url, byte[] postData)
        {
            address = url ?? "";
            Begin(postData);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData) { }

        void Begin(byte[] postData)
        {
            string path = LocalPath(address);
            if (path != null)
            {
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else errorText = "Couldn't open file " + path;
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                errorText = "Malformed URL: " + address;
                return;
            }
            if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
            {
                pending = Task.Run(async () =>
                {
                    try
                    {
                        HttpResponseMessage response = postData == null
                            ? await http.GetAsync(uri)
                            : await http.PostAsync(uri, new ByteArrayContent(postData));
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                    catch (Exception e)
                    {
                        errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
                    }
                });
                return;
            }
            errorText = "Could not resolve host: " + uri.Host;
        }

        // The file a file path, file:// or jar:file:// address stands for; null for any other address.
        static string LocalPath(string url)
        {
            if (url.StartsWith("jar:file:", StringComparison.Ordinal))
            {
                int bang = url.IndexOf("!/", StringComparison.Ordinal);
                string entry = bang < 0 ? "" : url.Substring(bang + 2);
                if (!entry.StartsWith("assets/", StringComparison.Ordinal)) return url;
                return Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(entry.Substring("assets/".Length)));
            }
            if (url.StartsWith("file:", StringComparison.Ordinal))
            {
                string path = Uri.UnescapeDataString(url.Substring("file:".Length));
                while (path.StartsWith("//", StringComparison.Ordinal)) path = path.Substring(1);
                return path;
            }
            return url.Contains("://") ? null : url;
        }

        // From the engine's cache when it holds this file name at this version, else from url, kept in the cache.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string name = url;
            int q = name.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) name = name.Substring(0, q);
            name = Uri.UnescapeDataString(name.Substring(name.LastIndexOf('/') + 1));
            string cached = Path.Combine(EngineLoop.RunFolder ?? Path.GetTempPath(), "UnityCache", version.ToString(), name);
            if (File.Exists(cached)) return new WWW(cached);
            WWW www = new WWW(url);
            if (www.error == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(cached));
                File.WriteAllBytes(cached, www.bytes);
            }
            return www;
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

        public string url { get { return address; } }
        // A request on this machine is answered by the frame after it was made: asked whether it is done, WWW waits for it.
        public bool isDone
        {
            get
            {
                Wait();
                return true;
            }
        }

        public float progress
        {
            get
            {
                Wait();
                return 1f;
            }
        }

        void Wait()
        {
            if (pending != null) pending.Wait();
        }

        public string error
        {
            get
            {
                Wait();
                return errorText;
            }
        }

        public byte[] bytes
        {
            get
            {
                Wait();
                return data ?? new byte[0];
            }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null) bundle = new AssetBundle(Path.GetFileNameWithoutExtension(address), bytes);
                return bundle;
            }
        }

        public void Dispose() { }

        bool IEngineWait.KeepWaiting { get { return !isDone; } }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        readonly byte[] data;

        internal AssetBundle(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path)) : null;
        }

        public Object mainAsset { get { return Load(name); } }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        // An asset the bundle describes is built from its description; any other is a placeholder of the asked type.
        public Object Load(string name, Type type)
        {
            string key = type.FullName + ":" + name;
            Object asset;
            if (loaded.TryGetValue(key, out asset)) return asset;
            GameObject described = Prefabs.FromBundle(data, name);
            if (described != null && (type == typeof(Object) || type == typeof(GameObject))) asset = described;
            else if (described != null && typeof(Component).IsAssignableFrom(type)) asset = described.GetComponent(type);
            else if (type == typeof(Object) || type == typeof(GameObject)) asset = new GameObject(name, false);
            else if (typeof(Component).IsAssignableFrom(type)) asset = new GameObject(name, false).AddComponent(type);
            else if (type == typeof(TextAsset)) asset = new TextAsset { name = name };
            else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
            }
            loaded[key] = asset;
            return asset;
        }

        public T Load<T>(string name) where T : Object { return (T)Load(name, typeof(T)); }

        public T LoadAsset<T>(string name) where T : Object { return Load<T>(name); }

        public bool Contains(string name) { return true; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) if (o != null) o.destroyed = true;
            loaded.Clear();
            destroyed = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.InvokeMessage(o, "Awake");
            EngineLoop.InvokeMessage(o, "OnEnable");
            return o;
        }

        public static ScriptableObject CreateInstance(string className) { return CreateInstance(EngineLoop.FindType(className)); }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
