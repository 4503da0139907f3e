// Stand-in for the Unity engine: Resources, loading text assets from the project's Resources folder.
// A prefab or other asset that isn't there comes back as a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }

        public TextAsset(byte[] data) { this.data = data ?? new byte[0]; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && found) return found;
            found = LoadNew(path, systemTypeInstance);
            if (found != null) cache[key] = found;
            return found;
        }

        static Object LoadNew(string path, Type type)
        {
            string name = path.Replace('\\', '/').TrimEnd('/');
            int slash = name.LastIndexOf('/');
            string shortName = slash >= 0 ? name.Substring(slash + 1) : name;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindFile(name);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = shortName };
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(shortName, false);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject holder = new GameObject(shortName, false);
                return holder.AddComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = shortName;
            return placeholder;
        }

        // A text asset is the file of that path under Resources with any extension.
        static string FindFile(string path)
        {
            string root = EngineLoop.ResourcesFolder;
            if (root == null) return null;
            string full = Path.Combine(root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) return f;
            return null;
        }

        public static Object[] LoadAll(string path) { return new Object[0]; }

        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
