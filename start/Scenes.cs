using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Start
{
    // The scenes that the code loads by name, each with the script it starts with (only scenes whose scripts are built).
    // Loading one puts its script on a new GameObject and gives each serialized field what the engine's scene load would.
    public static class Scenes
    {
        public static readonly KeyValuePair<string, Type>[] Table =
        {
            new KeyValuePair<string, Type>("TableMD5ErrorScene", typeof(TableMD5ErrorControl)),
            new KeyValuePair<string, Type>("SigCheckError", typeof(SigErrorSceneMgr)),
        };

        public const string First = "TableMD5ErrorScene";

        static Type ScriptOf(string scene)
        {
            foreach (KeyValuePair<string, Type> entry in Table)
                if (entry.Key == scene) return entry.Value;
            return null;
        }

        // Sets the engine up for a run under runFolder, with the project's Resources folder.
        public static void Boot(string runFolder)
        {
            EngineLoop.Reset(runFolder, Path.Combine(RepoRoot(), "src", "Resources"));
            EngineLoop.SceneLoader = Load;
            EngineLoop.SceneNames.Clear();
            foreach (KeyValuePair<string, Type> entry in Table) EngineLoop.SceneNames.Add(entry.Key);
        }

        public static string RepoRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        public static bool Load(string scene)
        {
            Type script = ScriptOf(scene);
            if (script == null) return false;
            GameObject root = new GameObject(script.Name);
            root.SetActive(false);
            Component c = root.AddComponent(script);
            FillSerializedFields(c, root.transform);
            root.SetActive(true);
            return true;
        }

        // What a scene gives a script's serialized fields: a fresh object for a GameObject or Component
        // field, an empty string, array or list, and a new instance of a serializable class.
        public static void FillSerializedFields(object script, Transform parent)
        {
            for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    object value = f.GetValue(script);
                    if (value != null && !(value is UnityEngine.Object && !(UnityEngine.Object)value)) continue;
                    object made = Make(f.FieldType, f.Name, parent);
                    if (made != null) f.SetValue(script, made);
                }
            }
        }

        static object Make(Type type, string name, Transform parent)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
            {
                GameObject go = new GameObject(name);
                go.transform.parent = parent;
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}
