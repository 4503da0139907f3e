using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // A fresh engine for each test, with its own run folder, started as the start program starts it.
    public static class GameRun
    {
        public static void Boot()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Start.Scenes.Boot(folder);
        }

        // A new launch of the game in this process: the statics a launch starts afresh (the run state worked out from
        // the last version run, the welcome screen's load flag, the config read at the start).
        public static void NewProcess()
        {
            typeof(GameVersionManager).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            WelcomeController.isBegainLoadData = false;
            TempleData.Instance.configINI = null;
        }

        public static void LoadScene(string scene)
        {
            Application.LoadLevel(scene);
            EngineLoop.Frame();
        }

        // A first install with the server stand-in: the save made as WelcomeController starts it, the coins and gems
        // read from it, the server's address where ServerManager reads it.
        public static void NewPlayerWithServer()
        {
            Boot();
            Configurations.ToNULL();
            TempleData.ToNULL();
            UID.UpChainID("device-1_0");
            UserDataUpdater.instance.InitUserData_FirstInstallGame(UUID.getUUID());
            DataBaseManager.instance.OpenDB();
            TempleData.Instance.LoadPlayerResources();
            DataBaseManager.instance.CloseDB();
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start());
        }

        // A table loaded as PreLoader loads it and kept where Configurations finds it.
        public static T Table<T>(ConfigType type) where T : TableBase, new()
        {
            T table = new T();
            table.LoadTable();
            Configurations.Instance.allConfigs[type] = table;
            return table;
        }

        // A script added to an object, its serialized fields filled as a scene load fills them.
        public static T AddTo<T>(GameObject go) where T : MonoBehaviour
        {
            T script = go.AddComponent<T>();
            Start.Scenes.FillSerializedFields(script, go.transform);
            return script;
        }

        // Frames run (the server stand-in answering between them) until the condition holds.
        public static void RunFramesUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(5);
            }
            Assert.True(done(), "not done in time");
        }
    }
}
