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
            new KeyValuePair<string, Type>("GameUpdate", typeof(GameUpdate_Main)),
            new KeyValuePair<string, Type>("Welcome", typeof(WelcomeController)),
            new KeyValuePair<string, Type>("TableMD5ErrorScene", typeof(TableMD5ErrorControl)),
            new KeyValuePair<string, Type>("SigCheckError", typeof(SigErrorSceneMgr)),
        };

        // The first scene: GameUpdate_Main's, which goes on to "Welcome".
        public const string First = "GameUpdate";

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
            Prefabs.FillSerializedFields(c);
            root.SetActive(true);
            return true;
        }

        // What a scene gives a script's serialized fields (the engine's Prefabs does it as the scene load would).
        public static void FillSerializedFields(object script, Transform parent)
        {
            Prefabs.FillSerializedFields((Component)script);
        }
    }
}
