// Stand-in for the Unity engine: Resources, loading text assets from the project's Resources folder.
// A ScriptableObject asset is a "<name>.asset" file there: a JSON object whose "m_Script" names the class and whose
// other members are its serialized fields. A prefab or other asset that isn't there comes back as a blank
// placeholder named after its path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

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
            string asset = FindFile(name, ".asset");
            if (asset != null && (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                Object loaded = AssetFile.Read(asset);
                if (loaded != null) loaded.name = shortName;
                return type.IsInstanceOfType(loaded) ? loaded : null;
            }
            string file = FindFile(name);
            if (file != null && file.EndsWith(".prefab"))
            {
                if (type == typeof(Object) || type == typeof(GameObject)) return Prefabs.Load(file, shortName);
                if (typeof(Component).IsAssignableFrom(type)) return Prefabs.Load(file, shortName).GetComponent(type);
                return null;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = shortName };
                if (type == typeof(TextAsset)) return null;
            }
            // A path with no matching file gives a new GameObject named after it here, and the
            // steps below make a component or a fresh instance of the asked type instead. Unity's
            // Resources.Load gives null when no asset is at the path.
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

        // A text asset is the file of that path under Resources with any extension but ".asset". Paths are not
        // case-sensitive, as the engine's aren't.
        static string FindFile(string path, string extension = null)
        {
            string dir = EngineLoop.ResourcesFolder;
            if (dir == null) return null;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
            {
                string next = null;
                if (Directory.Exists(dir))
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                dir = next;
            }
            if (dir == null || !Directory.Exists(dir)) return null;
            string stem = parts[parts.Length - 1];
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")
                    && (extension == null ? !f.EndsWith(".asset") : f.EndsWith(extension))) return f;
            return null;
        }

        /// <summary>
        /// This stub always returns an empty array, whatever the folder holds, and so does the
        /// generic overload below. Unity returns every asset under the path.
        /// </summary>
        public static Object[] LoadAll(string path) { return new Object[0]; }

        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        /// <summary>
        /// Does nothing in this stub, and the asset stays in the cache. Unity unloads the asset
        /// from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// The operation is complete at once and frees nothing. Unity's operation runs
        /// asynchronously and unloads the assets nothing uses.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    // A ScriptableObject asset file: the class named by "m_Script", its serialized fields from the other members.
    static class AssetFile
    {
        internal static Object Read(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement root = doc.RootElement;
                JsonElement script;
                Type type = root.TryGetProperty("m_Script", out script) ? EngineLoop.FindType(script.GetString()) : null;
                if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Debug.LogError("The asset " + file + " names no ScriptableObject class.");
                    return null;
                }
                ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
                Fill(asset, root);
                EngineLoop.InvokeMessage(asset, "Awake");
                EngineLoop.InvokeMessage(asset, "OnEnable");
                return asset;
            }
        }

        static void Fill(object target, JsonElement json)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    JsonElement value;
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (json.TryGetProperty(f.Name, out value)) f.SetValue(target, Convert(value, f.FieldType));
                }
            }
        }

        static object Convert(JsonElement json, Type type)
        {
            // A field that refers to another Unity object is always left null here. Unity restores
            // references to other assets when it loads one.
            if (json.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(type)) return null;
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            if (type.IsPrimitive) return System.Convert.ChangeType(json.GetDouble(), type);
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in json.EnumerateArray()) array.SetValue(Convert(item, type.GetElementType()), i++);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            object made = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            Fill(made, json);
            return made;
        }
    }
}
