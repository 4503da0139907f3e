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

        // A newly installed player past the welcome screen: the save made, Configurations started, every table of
        // PreLoader's list loaded by PreLoader (behind the table check, which sends the game to TableMD5ErrorScene),
        // the player's data read from the save as Configurations does when PreLoader completes, and the new player's
        // defaults (resources, allies, transform, energy) set as WelcomeController sets them then. PreLoader's last
        // step (the unit models) can't finish on the placeholder models, so its completion is run here.
        // beforeLoad changes the save before the player's data is read from it.
        public static void NewPlayer(Action beforeLoad = null)
        {
            Boot();
            Configurations.ToNULL();
            TempleData.ToNULL();
            UID.UpChainID("device-1_0");
            UserDataUpdater.instance.InitUserData_FirstInstallGame(UUID.getUUID());
            PreLoader loader = PreLoader.instance;
            Configurations.Instance.allConfigs = loader.allConfigs;
            Configurations.Instance.Initiliztion();
            loader.loadGlobal();
            for (int i = 0; i < 500 && !loader.allConfigs.ContainsKey(ConfigType.ChestTable); i++) EngineLoop.Frame();
            Assert.True(loader.allConfigs.ContainsKey(ConfigType.ChestTable), "tables not loaded");
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
            // Then the units, sounds and buffs; the models' step stops at the first placeholder model.
            EngineLoop.RunFrames(300);
            if (beforeLoad != null) beforeLoad();
            CollectedAllyManager.InitAllyData();
            typeof(PreLoader).GetMethod("LoadAllAssertComplete", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loader, null);
            ((DefaultDataTable)Configurations.Instance.GetTabelByTabelType(ConfigType.DefaultDataTable)).InitDefaultData();
            Configurations.Instance.InitPrefsData();
            UserDataUpdater.instance.initDBComplete = true;
            EngineLoop.Frame();
        }

        // The units' models, as the unit-visuals bundle would give them (its assets here are placeholders): each unit
        // of the given types gets a visual of its own id whose model has an idle clip.
        public static void GiveUnitsModels(params int[] typeIDs)
        {
            PreLoader loader = PreLoader.instance;
            foreach (int typeID in typeIDs)
            {
                GameObject model = Resources.Load<GameObject>("Test/Model" + typeID);
                model.AddComponent<Animation>().AddClip(new AnimationClip { name = "idle" }, "idle");
                GameObject visual = Resources.Load<GameObject>("Test/Visual" + typeID);
                visual.AddComponent<IsoRenderer>().RenderPrefab = model.transform;
                loader.m_UnitVisualPrebDict[typeID] = visual;
                loader.m_PropsDict[typeID].SetProp(UnitProperty.VisualID, typeID, true);
                loader.m_PropsDict[typeID].SetProp(UnitProperty.VisualID, typeID);
            }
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

        // PreLoader's completion once its tables, units, sounds and buffs are loaded: its models' step stops at the first
        // placeholder model, so its completion is run here (as NewPlayer runs it).
        public static void CompleteLoading()
        {
            EngineLoop.RunFrames(300);
            typeof(PreLoader).GetMethod("LoadAllAssertComplete", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(PreLoader.instance, null);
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
