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

        public static void LoadScene(string scene)
        {
            Application.LoadLevel(scene);
            EngineLoop.Frame();
        }
    }
}
