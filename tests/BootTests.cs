using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The boot as the start runs it: GameUpdate_Main copies the package's Android.zip into the cache, unpacks it, reads
    // app.conf, asks the server for the update config and caches the bundles, then Welcome makes the save and, once its
    // start button is tapped, loads the tables, whose sums don't match: the table check ends it in TableMD5ErrorScene.
    public class BootTests
    {
        static string Cache(string file) { return Path.Combine(Application.temporaryCachePath, file); }

        // A launch: the server stand-in publishing the package that the player ships, then the first scene.
        static void Launch()
        {
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start(Application.streamingAssetsPath + "/Android.zip"));
            Application.LoadLevel(Start.Scenes.First);
        }

        static void RunUntil(Func<bool> done, string what)
        {
            for (int i = 0; i < 600 && !done(); i++) EngineLoop.Frame();
            Assert.True(done(), what);
        }

        [Fact]
        public void FirstRunGoesThroughWelcomeAndEndsAtTheTableCheck()
        {
            GameRun.Boot();
            WelcomeController.isBegainLoadData = false; // static: as in a fresh process
            Launch();

            RunUntil(() => Application.loadedLevelName == "Welcome", "no welcome screen");
            Assert.Equal(1000, TempleData.Instance.appVersion);
            Assert.Equal(1, PlayerPrefs.GetInt("isEverUpdateGame"));
            Assert.Equal(new[] { "Audio_Android.assetbundle\t1000", "CutSceneAtlas.assetbundle\t1000", "LevelMapTextures.assetbundle\t1000",
                "LoadingAtlas.assetbundle\t1000", "UnitVisuals.assetbundle\t1000" },
                File.ReadAllLines(Cache("AssetBundleAndVersion.txt")).OrderBy(l => l));
            Assert.False(File.Exists(Cache("Android.zip")));

            RunUntil(() => File.Exists(Path.Combine(Application.persistentDataPath, "userData.db")), "no save database");
            WelcomeController welcome = UnityEngine.Object.FindObjectOfType<WelcomeController>();
            RunUntil(() => welcome.startButton.activeSelf, "no start button");
            Assert.True(UICamera.Tap(welcome.startButton));

            RunUntil(() => Application.loadedLevelName == "TableMD5ErrorScene", "no table check");
            Assert.True(PreLoader.instance.allConfigs.ContainsKey(ConfigType.Symbols));
        }

        [Fact]
        public void SecondRunChecksTheCachedBundlesAndGoesToWelcome()
        {
            GameRun.Boot();
            Launch();
            RunUntil(() => Application.loadedLevelName == "Welcome", "no welcome screen on the first run");

            Start.Scenes.Boot(EngineLoop.RunFolder); // the same device, launched again
            Launch();
            RunUntil(() => Application.loadedLevelName == "Welcome", "no welcome screen on the second run");
            Assert.False(Directory.Exists(Cache("Android.zip_ZIP")));

            File.Delete(Cache("app.conf")); // gone from the cache: it is copied from the package again before it is read
            Start.Scenes.Boot(EngineLoop.RunFolder);
            Launch();
            RunUntil(() => Application.loadedLevelName == "Welcome", "no welcome screen without the cached app.conf");
        }

        [Fact]
        public void OlderShippedVersionAsksToUpdate()
        {
            GameRun.Boot();
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "app.conf"), "999\n");
            Launch();
            EngineLoop.RunFrames(2); // the scene, then its Start, which hides the buttons
            GameUpdate_Main update = UnityEngine.Object.FindObjectOfType<GameUpdate_Main>();
            Assert.False(update.startButton.gameObject.activeSelf);
            RunUntil(() => update.startButton.gameObject.activeSelf, "no update button");

            Assert.Equal(999, TempleData.Instance.appVersion);
            Assert.False(File.Exists(Cache("Android.zip")));
            EngineLoop.RunFrames(30);
            Assert.Equal("GameUpdate", Application.loadedLevelName);
        }

        [Fact]
        public void FailedUnpackShowsTheErrorAndStops()
        {
            GameRun.Boot();
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Android.zip"), "not a zip");
            Launch();
            EngineLoop.Frame();
            GameUpdate_Main update = UnityEngine.Object.FindObjectOfType<GameUpdate_Main>();
            RunUntil(() => update.errorNode.activeSelf, "no error shown");

            EngineLoop.RunFrames(60);
            Assert.True(update.errorNode.activeSelf);
            Assert.Equal("GameUpdate", Application.loadedLevelName);
            Assert.Equal(0, PlayerPrefs.GetInt("isEverUpdateGame"));
        }
    }
}
