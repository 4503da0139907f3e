using System;
using System.IO;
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
    }
}
