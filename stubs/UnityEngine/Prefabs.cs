// Stand-in for the Unity engine: what loading a scene or a prefab gives a script's serialized fields, and the
// prefabs themselves. The project's prefabs ("views") ship in their plainest form: a JSON file
// Resources/<path>.prefab naming the object's scripts, its children, and for its scripts' serialized fields
// either a value, an object described the same way, or for a field of a plain [Serializable] class or of a struct
// (a Color: {"r": 1, "g": 0, "b": 0, "a": 1}), its fields:
//   { "components": ["LoadingAndMask"], "active": true,
//     "children": { "Name": { ... } },
//     "fields": { "simpleDialog": { "components": ["SimpleDialog"] }, "duration": 60 } }
// A GameObject or Component field (or an item of an array or list of them) may instead name an object of the same
// prefab by its path from the prefab's root ("." is the root), as a prefab's references to its own parts:
// "fields": { "target": ".", "okButton": "Panel/OK", "buttons": ["Bar/B0", "Bar/B1"] }.
// A field described as null is left unset (null), as an unset reference is. An asset field that is not a scene
// object (an AudioClip, a Texture) described by a string gets a blank asset of that name.
// "animations": ["idle", "walk"] gives the object an Animation holding a clip of each name, as a model's animation component holds its clips.
// An asset bundle's assets are described the same way, in a bundle file that is a JSON object: { "<asset>": { ... } }.
// A serialized field that the description doesn't name gets what the engine's load gives an unset one here:
// a fresh object for a GameObject or Component field, an empty string, array or list, a new serializable object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Prefabs
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        // Builds a prefab from its description file; the result is an asset, not in the scene.
        internal static GameObject Load(string file, string name)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
                return BuildAsset(name, doc.RootElement);
        }

        // The asset of that name in a bundle file's bytes, built from its description; null when the bundle doesn't
        // describe it (a placeholder bundle describes nothing).
        internal static GameObject FromBundle(byte[] bundle, string name)
        {
            if (bundle == null || bundle.Length == 0 || bundle[0] != (byte)'{') return null;
            using (JsonDocument doc = JsonDocument.Parse(bundle, options))
            {
                JsonElement desc;
                return doc.RootElement.TryGetProperty(name, out desc) ? BuildAsset(name, desc) : null;
            }
        }

        static GameObject BuildAsset(string name, JsonElement desc)
        {
            List<Action<Transform>> outer = references;
            references = new List<Action<Transform>>();
            try
            {
                GameObject go = Build(name, desc, null);
                foreach (Action<Transform> set in references) set(go.transform);
                return go;
            }
            finally
            {
                references = outer;
            }
        }

        // The references to the prefab's own parts met while building it, set once it is all built.
        [ThreadStatic] static List<Action<Transform>> references;

        static bool IsObjectType(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        static GameObject Part(Transform root, string path)
        {
            Transform part = path == "." ? root : root.Find(path);
            if (part == null) throw new ArgumentException("Prefab " + root.name + ": no part " + path);
            return part.gameObject;
        }

        static GameObject Build(string name, JsonElement desc, Transform parent)
        {
            GameObject go = new GameObject(name, false);
            JsonElement value;
            if (desc.TryGetProperty("active", out value) && value.ValueKind == JsonValueKind.False) go.activeSelfField = false;
            if (parent != null)
            {
                go.transform.SetParentInternal(parent);
                if (parent.gameObject.inScene) EngineLoop.RegisterHierarchy(go);
            }
            if (desc.TryGetProperty("components", out value))
            {
                foreach (JsonElement c in value.EnumerateArray())
                {
                    Type type = EngineLoop.FindType(c.GetString());
                    if (type == null) throw new ArgumentException("Prefab " + name + ": no component type " + c.GetString());
                    if (go.GetComponent(type) == null) go.AddComponent(type);
                }
            }
            if (desc.TryGetProperty("animations", out value))
            {
                Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
                foreach (JsonElement clip in value.EnumerateArray()) animation.AddClip(new AnimationClip { name = clip.GetString() }, clip.GetString());
            }
            if (desc.TryGetProperty("children", out value))
                foreach (JsonProperty child in value.EnumerateObject()) Build(child.Name, child.Value, go.transform);
            JsonElement fields;
            bool hasFields = desc.TryGetProperty("fields", out fields);
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && c.GetType().Assembly != typeof(Object).Assembly)
                    Fill(c, go.transform, hasFields ? fields : (JsonElement?)null);
            return go;
        }

        // Gives a scene script's serialized fields what the engine's scene load would, under the script's object.
        public static void FillSerializedFields(Component script)
        {
            Fill(script, script.transform, null);
        }

        static void Fill(Component script, Transform parent, JsonElement? described)
        {
            FillFields(script, script.GetType(), parent, described);
        }

        // A plain class of the scripts' own marked [Serializable], as a field's value the engine keeps.
        static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        static void FillFields(object script, Type type, Transform parent, JsonElement? described)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    JsonElement desc;
                    if (described.HasValue && described.Value.TryGetProperty(f.Name, out desc))
                    {
                        if (desc.ValueKind == JsonValueKind.Null)
                        {
                            f.SetValue(script, null);
                            continue;
                        }
                        if (desc.ValueKind == JsonValueKind.String && IsObjectType(f.FieldType) && references != null)
                        {
                            FieldInfo field = f;
                            string path = desc.GetString();
                            references.Add(root => field.SetValue(script, AsFieldValue(field.FieldType, Part(root, path))));
                            continue;
                        }
                        f.SetValue(script, FromDescription(f.FieldType, f.Name, desc, parent));
                        continue;
                    }
                    object current = f.GetValue(script);
                    if (current != null && !(current is Object && !(Object)current)) continue;
                    object made = Fresh(f.FieldType, f.Name, parent);
                    if (made != null) f.SetValue(script, made);
                }
            }
        }

        static object FromDescription(Type type, string name, JsonElement desc, Transform parent)
        {
            if (desc.ValueKind == JsonValueKind.Object && (IsPlainSerializable(type) || type.IsValueType && !type.IsPrimitive && !type.IsEnum))
            {
                object plain = Activator.CreateInstance(type);
                FillFields(plain, plain.GetType(), parent, desc);
                return plain;
            }
            if (desc.ValueKind == JsonValueKind.Object)
            {
                GameObject go = Build(name, desc, parent);
                return AsFieldValue(type, go);
            }
            if (desc.ValueKind == JsonValueKind.Array)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                List<KeyValuePair<int, string>> parts = new List<KeyValuePair<int, string>>();
                int i = 0;
                foreach (JsonElement item in desc.EnumerateArray())
                {
                    if (item.ValueKind == JsonValueKind.String && IsObjectType(element) && references != null)
                    {
                        parts.Add(new KeyValuePair<int, string>(items.Count, item.GetString()));
                        items.Add(null);
                        i++;
                        continue;
                    }
                    items.Add(FromDescription(element, name + i++, item, parent));
                }
                System.Collections.IList made;
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int k = 0; k < items.Count; k++) array.SetValue(items[k], k);
                    made = array;
                }
                else
                {
                    made = (System.Collections.IList)Activator.CreateInstance(type);
                    foreach (object item in items) made.Add(item);
                }
                foreach (KeyValuePair<int, string> part in parts)
                {
                    KeyValuePair<int, string> p = part;
                    references.Add(root => made[p.Key] = AsFieldValue(element, Part(root, p.Value)));
                }
                return made;
            }
            // An asset that isn't an object of the scene (a clip, a texture), named: a blank one of that name, as missing art is.
            if (desc.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(type) && !IsObjectType(type))
            {
                Object asset = (Object)Activator.CreateInstance(type);
                asset.name = desc.GetString();
                return asset;
            }
            if (type.IsEnum) return Enum.Parse(type, desc.ToString());
            if (type == typeof(string)) return desc.GetString();
            if (type == typeof(bool)) return desc.GetBoolean();
            return Convert.ChangeType(desc.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static object AsFieldValue(Type type, GameObject go)
        {
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        static object Fresh(Type type, string name, Transform parent)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
            {
                GameObject go = new GameObject(name, false);
                go.transform.SetParentInternal(parent);
                if (parent.gameObject.inScene) EngineLoop.RegisterHierarchy(go);
                return AsFieldValue(type, go);
            }
            if (IsPlainSerializable(type)) return Activator.CreateInstance(type);
            return null;
        }
    }
}
