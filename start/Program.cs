using System;
using System.IO;
using UnityEngine;

namespace Start
{
    // Usage: Start [frames]. Loads the first scene and runs frames until Application.Quit or the frame limit, tapping
    // the welcome screen's start button when it shows, as the player would.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int limit = args.Length > 0 ? int.Parse(args[0]) : 900;
            Scenes.Boot(Path.Combine(Scenes.RepoRoot(), ".run"));
            Run(limit);
            return 0;
        }

        // The run on the booted engine: the game's server, the first scene, then frames until Application.Quit or the
        // frame limit. Returns the frames run.
        public static int Run(int limit)
        {
            // The game's server: the stand-in on this machine, publishing the update package that the player ships.
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start(Application.streamingAssetsPath + "/Android.zip"));
            Application.LoadLevel(Scenes.First);
            int frames = 0;
            bool tapped = false;
            while (frames < limit && !EngineLoop.QuitRequested)
            {
                EngineLoop.Frame();
                frames++;
                // The player taps the welcome screen's start button once it shows.
                WelcomeController welcome = UnityEngine.Object.FindObjectOfType<WelcomeController>();
                if (!tapped && welcome != null && welcome.startButton.activeInHierarchy)
                {
                    Console.WriteLine("[start] frame " + frames + ": taps the start button");
                    tapped = UICamera.Tap(welcome.startButton);
                }
            }
            Console.WriteLine("[start] stopped after " + frames + " frames in scene '" + Application.loadedLevelName + "'"
                + (EngineLoop.QuitRequested ? " (Application.Quit)" : " (frame limit)"));
            return frames;
        }
    }
}
