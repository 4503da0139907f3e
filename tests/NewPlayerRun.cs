using System;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Shared setup of the store, lucky draw and energy tests: a newly installed player past the welcome screen.
    public static class NewPlayerRun
    {
        // The save made, Configurations started, PreLoader's tables loaded by PreLoader (behind the table check, which
        // sends the game to TableMD5ErrorScene), the player's data read from the save as Configurations does when
        // PreLoader completes, and the new player's defaults set as WelcomeController sets them. PreLoader's last step
        // (the unit models) can't finish on the placeholder models, so its completion is fired here. With a server,
        // the server stand-in is started and the device id stored, as the boot does.
        public static void Start(bool withServer = false, Action beforeTables = null)
        {
            GameRun.Boot();
            if (beforeTables != null) beforeTables();
            Configurations.ToNULL();
            TempleData.ToNULL();
            if (withServer) PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start());
            UID.UpChainID("device-1_0");
            UserDataUpdater.instance.InitUserData_FirstInstallGame(UUID.getUUID());
            PreLoader loader = PreLoader.instance;
            Configurations.Instance.allConfigs = loader.allConfigs;
            Configurations.Instance.Initiliztion();
            loader.loadGlobal();
            for (int i = 0; i < 500 && !loader.allConfigs.ContainsKey(ConfigType.ChestTable); i++) EngineLoop.Frame();
            Assert.True(loader.allConfigs.ContainsKey(ConfigType.ChestTable), "tables not loaded");
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
            CollectedAllyManager.InitAllyData();
            loader.onComplete();
            ((DefaultDataTable)Configurations.Instance.GetTabelByTabelType(ConfigType.DefaultDataTable)).InitDefaultData();
            Configurations.Instance.InitPrefsData();
            UserDataUpdater.instance.initDBComplete = true;
            EngineLoop.Frame();
        }

        // A copy of the game's resources for this run, with some text tables given in place of the shipped ones.
        public static void UseTables(params string[] nameAndText)
        {
            string folder = System.IO.Path.Combine(EngineLoop.RunFolder, "resources");
            foreach (string file in System.IO.Directory.GetFiles(EngineLoop.ResourcesFolder, "*", System.IO.SearchOption.AllDirectories))
            {
                string copy = System.IO.Path.Combine(folder, System.IO.Path.GetRelativePath(EngineLoop.ResourcesFolder, file));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
                System.IO.File.Copy(file, copy, true);
            }
            for (int i = 0; i < nameAndText.Length; i += 2)
                System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Tables", "TextTable", nameAndText[i] + ".txt"), nameAndText[i + 1]);
            EngineLoop.Reset(EngineLoop.RunFolder, folder);
        }

        // The screen's UI camera, as each NGUI screen has.
        public static UICamera Camera(string name = "UI Camera")
        {
            return new GameObject(name, typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
        }

        // Frames until done (with a short sleep each, for answers of the server stand-in).
        public static void RunFramesUntil(Func<bool> done, int frames = 1000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(2);
            }
            Assert.True(done(), "not done in time");
        }

        public static object Field(object script, string field)
        {
            return script.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(script);
        }
    }
}
