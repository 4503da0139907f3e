using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;

namespace Start
{
    // The scenes that the code loads by name, each with the script it starts with (only scenes whose scripts are built).
    // Loading one puts its script on a new GameObject under the scene's UI camera (each scene is an NGUI screen) and
    // gives each serialized field what the engine's scene load would.
    public static class Scenes
    {
        public static readonly KeyValuePair<string, Type>[] Table =
        {
            new KeyValuePair<string, Type>("GameUpdate", typeof(GameUpdate_Main)),
            new KeyValuePair<string, Type>("Welcome", typeof(WelcomeController)),
            new KeyValuePair<string, Type>("WorldMap", typeof(WorldMapController)),
            new KeyValuePair<string, Type>("TableMD5ErrorScene", typeof(TableMD5ErrorControl)),
            new KeyValuePair<string, Type>("SigCheckError", typeof(SigErrorSceneMgr)),
            new KeyValuePair<string, Type>("Temple", typeof(NewTempleViewController)),
            new KeyValuePair<string, Type>("cutescene00", typeof(CutSceneController)),
            new KeyValuePair<string, Type>("CardBattle", typeof(BeatLogic)),
        };

        // The scenes the code loads by build index (Application.LoadLevel(int)), at that index of the build order:
        // CutSceneController sends cutescene00 on to index 38, the tutorial's level (level 0's scene). The build's
        // scenes between are loaded only by name and are not listed.
        public static readonly KeyValuePair<int, string>[] BuildIndices =
        {
            new KeyValuePair<int, string>(38, "Level_tuto"),
        };

        // The first scene: GameUpdate_Main's, which goes on to "Welcome".
        public const string First = "GameUpdate";

        static Type ScriptOf(string scene)
        {
            foreach (KeyValuePair<string, Type> entry in Table)
                if (entry.Key == scene) return entry.Value;
            return null;
        }

        // Sets the engine up for a run under runFolder, with the project's Resources folder and streaming assets.
        public static void Boot(string runFolder)
        {
            EngineLoop.Reset(runFolder, Path.Combine(RepoRoot(), "src", "Resources"));
            PackStreamingAssets(Path.Combine(RepoRoot(), "src", "StreamingAssets"), Application.streamingAssetsPath);
            EngineLoop.SceneLoader = Load;
            EngineLoop.SceneNames.Clear();
            foreach (KeyValuePair<string, Type> entry in Table) EngineLoop.SceneNames.Add(entry.Key);
            foreach (KeyValuePair<int, string> entry in BuildIndices)
            {
                while (EngineLoop.SceneNames.Count <= entry.Key) EngineLoop.SceneNames.Add("");
                EngineLoop.SceneNames[entry.Key] = entry.Value;
            }
        }

        // The streaming assets as a build packs them into the player (whose package holds them under assets/):
        // each file of src/StreamingAssets, and each of its folders as a zip named after it, entries under <folder>/.
        static void PackStreamingAssets(string from, string to)
        {
            if (!Directory.Exists(from)) return;
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string folder in Directory.GetDirectories(from))
            {
                string zip = Path.Combine(to, Path.GetFileName(folder) + ".zip");
                File.Delete(zip);
                ZipFile.CreateFromDirectory(folder, zip, CompressionLevel.Optimal, true);
            }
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
            GameObject camera = new GameObject("Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();
            GameObject root = new GameObject(script.Name);
            root.SetActive(false);
            root.transform.parent = camera.transform;
            Component c = root.AddComponent(script);
            Prefabs.FillSerializedFields(c);
            Wire(c);
            root.SetActive(true);
            return true;
        }

        // What a scene sets up besides its script's fields: the buttons that call the script's handlers.
        static void Wire(Component script)
        {
            WelcomeController welcome = script as WelcomeController;
            if (welcome != null)
            {
                // The start button, hidden until the screen shows it; the Facebook login button, hidden until the
                // loading is done; the update dialog with its own parts, hidden until the server's version check shows it.
                welcome.startButton.SetActive(false);
                EventDelegate.Add(welcome.startButton.AddComponent<UIButton>().onClick, welcome.StartButtonOnClick);
                welcome.loginFacebookButton.SetActive(false);
                EventDelegate.Add(welcome.loginFacebookButton.AddComponent<UIButton>().onClick, welcome.LoginFacebookButtonOnClick);
                Prefabs.FillSerializedFields(welcome.checkVersionFromServerController);
                ((GameObject)typeof(CheckVersionFromServerController).GetField("gobj_Dialog", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(welcome.checkVersionFromServerController)).SetActive(false);
            }
            // The temple's menu with its grid and the parents of its buttons and of the chosen item's content.
            NewTempleViewController temple = script as NewTempleViewController;
            if (temple != null) Prefabs.FillSerializedFields(temple.templeMenu);
            // Its resource bar at the top: the counters (each counting to a new total) that the temple's items show.
            if (temple != null)
            {
                GameObject bar = new GameObject("ResourcesView");
                bar.SetActive(false);
                bar.transform.parent = temple.transform.parent;
                ResourcesView resources = bar.AddComponent<ResourcesView>();
                Prefabs.FillSerializedFields(resources);
                foreach (UILabel label in new[] { resources.coinLabel, resources.gemsLabel, resources.keyLabel, resources.scrollLabel, resources.soulLabel, resources.fragmentLabel })
                {
                    label.text = "0";
                    label.gameObject.AddComponent<NumberAnimator>();
                }
                bar.SetActive(true);
            }
        }
    }
}
