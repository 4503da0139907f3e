using System;
using System.IO;
using UnityEngine;

namespace Start
{
    // Usage: Start [frames]. Loads the first scene and runs frames until Application.Quit or the frame limit.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int limit = args.Length > 0 ? int.Parse(args[0]) : 900;
            Scenes.Boot(Path.Combine(Scenes.RepoRoot(), ".run"));
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start()); // the game's server: the stand-in on this machine
            Application.LoadLevel(Scenes.First);
            int frames = 0;
            while (frames < limit && !EngineLoop.QuitRequested)
            {
                EngineLoop.Frame();
                frames++;
            }
            Console.WriteLine("[start] stopped after " + frames + " frames in scene '" + Application.loadedLevelName + "'"
                + (EngineLoop.QuitRequested ? " (Application.Quit)" : " (frame limit)"));
            return 0;
        }
    }
}
