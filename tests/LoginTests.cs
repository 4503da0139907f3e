using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The player's id and login: the id WelcomeController keeps in the key chain (UID/UUID) and signs the save with,
    // and the Facebook login of the options screen, which the Facebook stand-in answers as offline.
    public class LoginTests
    {
        static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "userData.db"); } }

        // A launch up to the welcome screen's save set up (frame 9 of the screen), the game server stand-in running.
        static void LaunchToWelcome()
        {
            GameRun.NewProcess();
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start());
            GameRun.LoadScene("Welcome");
            EngineLoop.RunFrames(11);
        }

        // The first launch stores the device's id as the player's id and makes the save; the next launch on the same
        // device keeps that id, so the save written under it still reads back.
        [Fact]
        public void PlayersIdIsTheDevicesAndKeptOnTheNextLaunch()
        {
            GameRun.Boot();
            LaunchToWelcome();
            string id = UUID.getUUID();
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, id);
            Assert.True(File.Exists(SaveFile));
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePlayerResource(new Dictionary<string, int> { { PlayerResource.GemName, 10 } });
            DataBaseManager.instance.CloseDB();

            Start.Scenes.Boot(EngineLoop.RunFolder); // the same device, launched again
            LaunchToWelcome();

            Assert.Equal(GameVersionManager.RunStateEnum.ContinueGame, GameVersionManager.Instance.verState);
            Assert.Equal(id, UUID.getUUID());
            DataBaseManager.instance.OpenDB();
            Dictionary<string, int> resources = DataBaseManager.instance.GetAllResource();
            DataBaseManager.instance.CloseDB();
            EngineLoop.Frame();
            Assert.Equal(10, resources[PlayerResource.GemName]);
            Assert.Equal("Welcome", Application.loadedLevelName);
        }

        // The boot reads the game's config (Configuration.txt) for the welcome screen, which starts Facebook with its id;
        // once the loading is done (behind the table check, the screen kept across it) the screen offers the Facebook
        // login: it goes out with its button off, fails offline, and the button comes back.
        [Fact]
        public void WelcomeScreenOffersTheFacebookLoginWhichFailsOffline()
        {
            GameRun.Boot();
            GameRun.NewProcess();
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start(Application.streamingAssetsPath + "/Android.zip"));
            Application.LoadLevel(Start.Scenes.First);
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Welcome");
            WelcomeController welcome = Object.FindObjectOfType<WelcomeController>();
            Object.DontDestroyOnLoad(welcome.transform.parent.gameObject);
            EngineLoop.RunFrames(11);
            Assert.True(welcome.startButton.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("checkwuqi"));
            Assert.False(welcome.loginFacebookButton.activeSelf);

            Assert.True(UICamera.Tap(welcome.startButton));
            GameRun.RunFramesUntil(() => PreLoader.instance.allConfigs.ContainsKey(ConfigType.ChestTable));
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
            GameRun.CompleteLoading();
            Assert.True(welcome.loginFacebookButton.activeSelf);

            UIButton login = welcome.loginFacebookButton.GetComponent<UIButton>();
            Assert.True(UICamera.Tap(welcome.loginFacebookButton));
            Assert.False(login.isEnabled);
            EngineLoop.RunFrames(3);
            Assert.True(login.isEnabled);
            Assert.True(welcome.loginFacebookButton.activeSelf);
        }

        // Nobody is logged in, so the options screen offers the Facebook login; the login goes out with its button
        // off, Facebook answers with an error (offline), and the button comes back on, the logout button still hidden.
        [Fact]
        public void FacebookLoginFailsOfflineAndTheLoginButtonComesBack()
        {
            GameRun.Boot();
            OptionController options = OptionsTests.OptionsScreen();
            UICamera.Tap(options.transform.Find("FirstFloor/Option_Button").gameObject);
            EngineLoop.Frame();
            UIButton login = options.loginFacebookButton.GetComponent<UIButton>();
            Assert.True(options.loginFacebookButton.activeInHierarchy);
            Assert.False(options.logoutFacebookButton.activeSelf);

            Assert.True(UICamera.Tap(options.loginFacebookButton));
            Assert.False(login.isEnabled);
            Assert.False(UICamera.Tap(options.loginFacebookButton)); // no second login while the first is out

            EngineLoop.RunFrames(3); // Facebook's init, then its answer to the login
            Assert.True(login.isEnabled);
            Assert.True(options.loginFacebookButton.activeSelf);
            Assert.False(options.logoutFacebookButton.activeSelf);
            Assert.False(FB.IsLoggedIn);

            // The screen goes on as before.
            Assert.True(UICamera.Tap(options.transform.Find("SecondFloor/4_About_Button").gameObject));
            Assert.True(options.thirdFloorOptionPage.activeSelf);
        }

        // With a newer app published on the server, the welcome screen's version check opens the update dialog with the
        // server's title; the update isn't required, so it can be put off.
        [Fact]
        public void WelcomeScreenOffersANewerAppThatCanWait()
        {
            GameRun.Boot();
            GameRun.NewProcess();
            string server = GameServer.GameServerStub.Start();
            GameServer.GameServerStub.PublishApp(server, "1.1.0");
            PlayerPrefs.SetString("ServerUrl", server);
            GameRun.LoadScene("Welcome");
            CheckVersionFromServerController update = Object.FindObjectOfType<WelcomeController>().checkVersionFromServerController;
            GameObject dialog = (GameObject)GameRun.Field(update, "gobj_Dialog");
            GameRun.RunFramesUntil(() => dialog.activeSelf);
            Assert.Equal("New version", ((UILabel)GameRun.Field(update, "label_Title")).text);

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(update, "gobj_ButtonCancel")));
            Assert.False(dialog.activeSelf);
        }
    }
}
