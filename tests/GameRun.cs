using System;
using System.IO;
using System.Reflection;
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
            // A new process has unlocked no bomb yet (the set is static; an earlier test's wins would stay in it).
            BombTable.unlockBombIDSet.Clear();
        }

        // A new launch of the game in this process: the statics a launch starts afresh (the run state worked out from
        // the last version run, the welcome screen's load flag, the config read at the start, the sound bank's load).
        public static void NewProcess()
        {
            typeof(GameVersionManager).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            WelcomeController.isBegainLoadData = false;
            TempleData.Instance.configINI = null;
            typeof(GameManager).Assembly.GetType("AudioManager").GetField("isInit").SetValue(null, false);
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

        // A newly installed player past the welcome screen: the first launch run as the game runs it (the update scene
        // caches the package's bundles, the unit models among them, and goes on to the welcome screen, which makes the
        // save), Configurations started, every table of PreLoader's list loaded by PreLoader (behind the table check,
        // which sends the game to TableMD5ErrorScene), then PreLoader's units, sounds, buffs and models, at whose end
        // Configurations reads the player's data from the save, and the new player's defaults (resources, allies,
        // transform, energy) and the level it picks set as WelcomeController sets them then. beforeLoad changes the
        // save or the tables before the player's data is read.
        public static void NewPlayer(Action beforeLoad = null)
        {
            Boot();
            Configurations.ToNULL();
            TempleData.ToNULL();
            NewProcess();
            UID.UpChainID("device-1_0");
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start(Application.streamingAssetsPath + "/Android.zip"));
            Application.LoadLevel(Start.Scenes.First);
            RunFramesUntil(() => File.Exists(Path.Combine(Application.persistentDataPath, "userData.db")));
            PreLoader loader = PreLoader.instance;
            bool loaded = false;
            loader.onComplete += () => loaded = true;
            Configurations.Instance.allConfigs = loader.allConfigs;
            Configurations.Instance.Initiliztion();
            loader.loadGlobal();
            for (int i = 0; i < 500 && !loader.allConfigs.ContainsKey(ConfigType.ChestTable); i++) EngineLoop.Frame();
            Assert.True(loader.allConfigs.ContainsKey(ConfigType.ChestTable), "tables not loaded");
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
            if (beforeLoad != null) beforeLoad();
            CollectedAllyManager.InitAllyData();
            for (int i = 0; i < 500 && !loaded; i++) EngineLoop.Frame();
            Assert.True(loaded, "models not loaded");
            ((DefaultDataTable)Configurations.Instance.GetTabelByTabelType(ConfigType.DefaultDataTable)).InitDefaultData();
            Configurations.Instance.InitPrefsData();
            UserDataUpdater.instance.initDBComplete = true;
            // The level the welcome screen's completion picks (the first, in its first mode) before the map shows.
            InitLevelInfo.levelModel = LevelModelType.NormalMode0;
            WorldMapController.selectLevelConfig = ((LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig)).GetLevelConfigByLevelID(0);
            EngineLoop.Frame();
        }

        // Fills the serialized fields of the scripts under the object, as a prefab's parts and their own parts are.
        public static void FillParts(GameObject root)
        {
            for (int pass = 0; pass < 2; pass++)
                foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (script.GetType().Assembly != typeof(MonoBehaviour).Assembly) Prefabs.FillSerializedFields(script);
        }

        // A table loaded as PreLoader loads it and kept where Configurations finds it.
        public static T Table<T>(ConfigType type) where T : TableBase, new()
        {
            T table = new T();
            table.LoadTable();
            Configurations.Instance.allConfigs[type] = table;
            return table;
        }

        // A script on its own object, its serialized fields filled as a scene or prefab load fills them.
        public static T Load<T>() where T : MonoBehaviour
        {
            GameObject root = new GameObject(typeof(T).Name);
            root.SetActive(false);
            T script = root.AddComponent<T>();
            Prefabs.FillSerializedFields(script);
            root.SetActive(true);
            EngineLoop.Frame();
            return script;
        }

        // A script added to an object, its serialized fields filled as a scene load fills them.
        public static T AddTo<T>(GameObject go) where T : MonoBehaviour
        {
            T script = go.AddComponent<T>();
            Prefabs.FillSerializedFields(script);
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

        // A new player as NewPlayer makes one, with the server stand-in's address where ServerManager reads it.
        public static void NewPlayerServed(Action beforeLoad = null)
        {
            NewPlayer(() =>
            {
                PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start());
                if (beforeLoad != null) beforeLoad();
            });
        }

        // The world map's button of a temple entrance (a TemptableID of the entrance's id), tapped with the map scrolled
        // to the given place: the temple scene loads with the entrance's menu, its first item's content shown.
        public static TempleMenu EnterTemple(int enterID, float scroll = 0f)
        {
            GameObject temples = new GameObject("TempleEnters");
            temples.transform.parent = UiCamera("World Map Camera").transform;
            TempleEnterController enters = temples.AddComponent<TempleEnterController>();
            Prefabs.FillSerializedFields(enters);
            GameObject button = new GameObject("Temple" + enterID);
            button.transform.parent = temples.transform;
            button.AddComponent<TemptableID>().buttomId = enterID;
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = temples;
            message.functionName = "OnButtonClick";
            enters.csScrollBar.value = scroll;
            Assert.True(UICamera.Tap(button));
            EngineLoop.Frame();
            Assert.Equal("Temple", Application.loadedLevelName);
            EngineLoop.RunFrames(2);
            return UnityEngine.Object.FindObjectOfType<NewTempleViewController>().templeMenu;
        }

        // The temple menu's item of the given index, tapped: its content slides in under the menu's content.
        public static T ChooseTempleItem<T>(TempleMenu menu, int index) where T : Component
        {
            Assert.True(UICamera.Tap(menu.itemParent.GetComponentsInChildren<TempleItem>()[index].gameObject));
            EngineLoop.RunFrames(2);
            return menu.contentParent.GetComponentInChildren<T>();
        }

        // PreLoader's loading, past the tables, run to its end (units, sounds, buffs and models).
        public static void CompleteLoading()
        {
            bool loaded = false;
            PreLoader.instance.onComplete += () => loaded = true;
            RunFramesUntil(() => loaded);
        }

        // A screen's UI camera, as each NGUI screen has.
        public static UICamera UiCamera(string name = "UI Camera")
        {
            return new GameObject(name, typeof(Camera), typeof(UICamera)).GetComponent<UICamera>();
        }

        // A script's serialized field, as its prefab or scene set it.
        public static object Field(object script, string field)
        {
            return script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
        }
    }
}
