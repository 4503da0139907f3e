using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The player's state that the screens share: achievements, prayer friends, the world
    // map's choices, chests and ally towers, reached through the screens and scripts that call them.
    public class PlayerStateTests
    {
        // A first install: the save made as WelcomeController starts it, the coins and gems read from it.
        static void NewPlayer()
        {
            GameRun.Boot();
            Configurations.ToNULL();
            TempleData.ToNULL();
            UID.UpChainID("device-1_0");
            UserDataUpdater.instance.InitUserData_FirstInstallGame(UUID.getUUID());
            DataBaseManager.instance.OpenDB();
            TempleData.Instance.LoadPlayerResources();
            DataBaseManager.instance.CloseDB();
        }

        // A table loaded as PreLoader loads it (a new table, then LoadTable) and kept where Configurations finds it.
        static T Table<T>(ConfigType type) where T : new()
        {
            T table = new T();
            typeof(T).GetMethod("LoadTable").Invoke(table, null);
            Configurations.Instance.allConfigs[type] = table;
            return table;
        }

        // A copy of the game's resources, with some text tables given in place of the shipped ones.
        static void UseTables(params string[] nameAndText)
        {
            string folder = Path.Combine(EngineLoop.RunFolder, "resources");
            foreach (string file in Directory.GetFiles(EngineLoop.ResourcesFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(folder, Path.GetRelativePath(EngineLoop.ResourcesFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
            for (int i = 0; i < nameAndText.Length; i += 2)
                File.WriteAllText(Path.Combine(folder, "Tables", "TextTable", nameAndText[i] + ".txt"), nameAndText[i + 1]);
            EngineLoop.Reset(EngineLoop.RunFolder, folder);
        }

        static object Field(object script, string field)
        {
            return script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
        }

        static List<AchievementCondition> Conditions(params object[] typeAndValue)
        {
            List<AchievementCondition> conditions = new List<AchievementCondition>();
            for (int i = 0; i < typeAndValue.Length; i += 2)
                conditions.Add(new AchievementCondition((AchievementConditionType)typeAndValue[i], (string)typeAndValue[i + 1]));
            return conditions;
        }

        static AchievementData Achievement(int id)
        {
            return AchievementTable.achievementList.Find(a => a.id == id);
        }

        [Fact]
        public void CoinsGotCountTowardsTheAchievementWhichIsThenClaimedOnThePanel()
        {
            NewPlayer();
            Table<AchievementTable>(ConfigType.AchievementTable);
            EngineLoop.Frame();
            new GameObject("UI Camera", typeof(UICamera));

            TempleData.Instance.AddResource(StoreType.Coin, 600);
            Assert.Equal(600f, Achievement(2).currentValue);
            Assert.False(Achievement(2).isCompleted);
            Assert.Equal(0f, Achievement(3).currentValue);
            TempleData.Instance.AddResource(StoreType.Coin, 600);
            Assert.True(Achievement(2).isCompleted);

            GameObject root = new GameObject("AchievementUI");
            root.SetActive(false);
            AchievementUI_Main panel = GameRun.AddTo<AchievementUI_Main>(root);
            GameRun.AddTo<AchievementUI_Item>((GameObject)Field(panel, "gobj_ItemTemplate"));
            root.SetActive(true);
            EngineLoop.RunFrames(2);

            AchievementUI_Item item = Array.Find(root.GetComponentsInChildren<AchievementUI_Item>(), i => i.achievementData == Achievement(2));
            Assert.True(((GameObject)Field(item, "gobj_Completed")).activeSelf);
            int gems = TempleData.Instance.GetGems();
            Assert.True(UICamera.Tap((GameObject)Field(item, "gobj_BtnReward")));

            Assert.Equal(gems + 10, TempleData.Instance.GetGems());
            Assert.True(Achievement(2).isReceived);
            item = Array.Find(root.GetComponentsInChildren<AchievementUI_Item>(), i => i.achievementData == Achievement(2));
            Assert.True(((GameObject)Field(item, "gobj_Received")).activeSelf);

            // The claim is kept: the table read again finds it received.
            new AchievementTable().LoadTable();
            Assert.True(Achievement(2).isReceived);
            Assert.False(Achievement(1).isReceived);
        }

        // Upgrading an ally of either id to level 5 or more counts; another ally or a lower level doesn't.
        const string AllyUpgradeAchievements =
            "10\t1\tA\tA\tNever\t0\t2\tUnit\tUpgrade\tCoin\t100\t0\tID\t20100\t0\tID\t23500\t1\tLevel\t5\n" +
            "11\t2\tB\tB\tMissionStart\t0\t3\tUnit\tDeath\tCoin\t100\n" +
            "12\t3\tC\tC\tMissionStart\t1\t50\tUnit\tDeath\tCoin\t100\n" +
            "13\t4\tD\tD\tNever\t0\t50\tUnit\tDeath\tCoin\t100\t0\tCamp\tEnemy\n";

        [Fact]
        public void AnEventCountsOnlyWhenEveryLayerOfConditionsIsMet()
        {
            NewPlayer();
            UseTables("AchievementTable", AllyUpgradeAchievements);
            Table<AchievementTable>(ConfigType.AchievementTable);

            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100", AchievementConditionType.Level, "4"), true);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "30000", AchievementConditionType.Level, "9"), true);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Equipment, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100", AchievementConditionType.Level, "9"), true);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100"), true);
            Assert.Equal(0f, Achievement(10).currentValue);

            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "23500", AchievementConditionType.Level, "7"), true);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100", AchievementConditionType.Level, "5"), true);
            Assert.Equal(2f, Achievement(10).currentValue);
            Assert.True(Achievement(10).isCompleted);
        }

        [Fact]
        public void ACompletedAchievementStopsCountingAndKeepsItsProgressOverAMissionStart()
        {
            NewPlayer();
            UseTables("AchievementTable", AllyUpgradeAchievements);
            Table<AchievementTable>(ConfigType.AchievementTable);
            List<AchievementCondition> enemyKilled = Conditions(AchievementConditionType.Camp, "Enemy");

            for (int i = 0; i < 4; i++)
                AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Death, 1, enemyKilled);
            Assert.True(Achievement(11).isCompleted);
            Assert.Equal(3f, Achievement(11).currentValue);
            Assert.Equal(5f, Achievement(12).currentValue);
            Assert.Equal(4f, Achievement(13).currentValue);

            AchievementManager.Instance.ResetData(AchievementResetTime.MissionStart);
            Assert.True(Achievement(11).isCompleted);
            Assert.Equal(3f, Achievement(11).currentValue);
            Assert.Equal(1f, Achievement(12).currentValue);
            Assert.Equal(4f, Achievement(13).currentValue);

            // The progress is what the table finds when it is read again.
            new AchievementTable().LoadTable();
            Assert.True(Achievement(11).isCompleted);
            Assert.Equal(1f, Achievement(12).currentValue);
            Assert.Equal(4f, Achievement(13).currentValue);
        }

        // Fills the serialized fields of the scripts under the object and of the parts made for them, as a prefab's
        // parts and their own parts would be.
        static void FillParts(GameObject root)
        {
            for (int pass = 0; pass < 2; pass++)
                foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (script.GetType().Assembly != typeof(MonoBehaviour).Assembly) Prefabs.FillSerializedFields(script);
        }

        // A prefab of the game's views, given as its description under the resources in use.
        static void UsePrefab(string path, string description)
        {
            string file = Path.Combine(EngineLoop.ResourcesFolder, path + ".prefab");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, description);
        }

        static void RunFramesUntil(Func<bool> done)
        {
            for (int i = 0; i < 1000 && !done(); i++)
            {
                EngineLoop.Frame();
                Thread.Sleep(5);
            }
            Assert.True(done(), "not done in time");
        }

        // A click on a button that sends its message to a script, as a UIButtonMessage wired in the view does.
        static void Wire(GameObject button, Component target, string functionName)
        {
            UIButtonMessage message = button.GetComponent<UIButtonMessage>() ?? button.AddComponent<UIButtonMessage>();
            message.target = target.gameObject;
            message.functionName = functionName;
        }

        // Levels won in their first mode with three stars, kept and signed as the game keeps its rows, and the level
        // table read with the player's results as Configurations reads it.
        static LevelConfigTable WonLevels(params int[] levelIDs)
        {
            DbAccess save = DataBaseManager.instance.OpenAndReturnDB();
            foreach (int levelID in levelIDs)
            {
                save.ExecuteQuery("INSERT INTO playerLevelTable (levelID, levelModel, star, score, shareState) VALUES (@p0, @p1, @p2, @p3, @p4)", levelID, (int)LevelModelType.NormalMode0, 3, 900, 0);
                string sig = UserDataUpdater.instance.CalcSigString(save.ExecuteQuery("SELECT * FROM playerLevelTable WHERE levelID = @p0", levelID), UUID.getUUID());
                save.ExecuteQuery("UPDATE playerLevelTable SET sig = @p0 WHERE levelID = @p1", sig, levelID);
            }
            LevelConfigTable levels = Table<LevelConfigTable>(ConfigType.LevelConfig);
            DataBaseManager.instance.InitLevelConfigPlayerData(ref levels);
            DataBaseManager.instance.CloseDB();
            return levels;
        }

        // The temple's bomb panel, its friend picker and a friend's tile.
        const string BombStoreCell = "{ \"components\": [\"BombView1\"], \"fields\": {"
            + " \"openSelectFriendsViewButton\": { \"components\": [\"UIButton\"] }, \"collectButton\": { \"components\": [\"UIButton\"] },"
            + " \"seats\": { \"components\": [\"UIButtonMessage\"] },"
            + " \"avatarList\": [{}, {}, {}, {}, {}], \"npcIconList\": [{}, {}, {}, {}, {}] } }";
        const string SelectFriendCView = "{ \"components\": [\"SelectFriendsPrayViewCtl\"] }";
        const string PrayFriend = "{ \"components\": [\"FriendView\"], \"fields\": { \"allStatusUIs\": [{}, {}, {}, {}] } }";

        // The temple with the server stand-in: the player has won the first level, so the bombs it opens are open.
        static TempBombViewController Temple()
        {
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start());
            UseTables();
            UsePrefab("Temple/Cells/BombStoreCell", BombStoreCell);
            UsePrefab("Temple/Cells/SelectFriendCView", SelectFriendCView);
            UsePrefab("Temple/Cells/PrayFriend", PrayFriend);
            ServerManager.Instance.InitCenterServer();
            RunFramesUntil(() => ServerManager.Instance.initCenterServerToMsg != null);

            WonLevels(0);
            DataBaseManager.instance.OpenDB();
            BombTable bombs = Table<BombTable>(ConfigType.BombTable);
            bombs.LoadIsBombUnlock();
            DataBaseManager.instance.CloseDB();
            Table<FinishTimeCostTable>(ConfigType.FinishTimeCostTable);
            EngineLoop.Frame();

            PlayerPrefs.SetInt("IsFirstEnterTemple", 1);
            new GameObject("UI Camera", typeof(UICamera));
            TempBombViewController temple = GameRun.AddTo<TempBombViewController>(new GameObject("TempBombView"));
            RunFramesUntil(() => PrayManager.Instance.prayPlayersList.Count > 0);
            return temple;
        }

        [Fact]
        public void TheTempleListsThePrayerFriendsTheServerKnowsAndAFriendPraysForABomb()
        {
            NewPlayer();
            Temple();

            PrayPlayer mk = Assert.Single(PrayManager.Instance.prayPlayersList);
            Assert.Equal("MK", mk.id);
            Assert.Equal(1, mk.flag);
            Assert.Equal(0, mk.use_status);
            Assert.Equal(4, PrayManager.Instance.bombView1List.Count);
            BombView1 fire = PrayManager.Instance.bombView1List[0];
            Assert.Equal(11100, fire.bombID);
            Assert.True(fire.openSelectFriendsViewButton.activeSelf);
            Assert.True(PrayManager.Instance.bombView1List[1].lockSprite.enabled);

            Wire(fire.openSelectFriendsViewButton, fire, "OpenSelectFriendsView");
            Assert.True(UICamera.Tap(fire.openSelectFriendsViewButton));
            EngineLoop.Frame();
            SelectFriendsPrayViewCtl picker = UnityEngine.Object.FindObjectOfType<SelectFriendsPrayViewCtl>();
            FriendView tile = Assert.Single(picker.GetComponentsInChildren<FriendView>());
            EngineLoop.Frame();
            Assert.True(tile.allStatusUIs[0].activeSelf);
            Wire(tile.gameObject, tile, "SelectThisPlayer");
            Assert.True(UICamera.Tap(tile.gameObject));
            Assert.True(tile.allStatusUIs[1].activeSelf);

            Wire(picker.startPrayButton.gameObject, picker, "StartPary");
            Assert.True(UICamera.Tap(picker.startPrayButton.gameObject));
            RunFramesUntil(() => fire.remainTime > 0);

            Assert.Equal(1, mk.use_status);
            Assert.Equal(1, mk.bomb_type);
            Assert.Equal(3600, mk.remainTime);
            Assert.True(fire.prayingInfoLabel.activeSelf);
            Assert.Equal(new[] { mk }, fire.currentPrayPlayersList);
            Assert.Equal("hero-img21a", fire.npcIconList[0].spriteName);
            Assert.Empty(PrayManager.Instance.bombView1List[1].currentPrayPlayersList);
        }

        // The picker opened on the bomb, the given friend chosen and the prayer started.
        static void Pray(BombView1 bomb, string friendID)
        {
            Wire(bomb.openSelectFriendsViewButton, bomb, "OpenSelectFriendsView");
            Assert.True(UICamera.Tap(bomb.openSelectFriendsViewButton));
            EngineLoop.RunFrames(2);
            SelectFriendsPrayViewCtl picker = UnityEngine.Object.FindObjectOfType<SelectFriendsPrayViewCtl>();
            FriendView tile = Array.Find(picker.GetComponentsInChildren<FriendView>(), t => Field(t, "player") == PrayManager.Instance.prayPlayersDic[friendID]);
            Wire(tile.gameObject, tile, "SelectThisPlayer");
            Assert.True(UICamera.Tap(tile.gameObject));
            Wire(picker.startPrayButton.gameObject, picker, "StartPary");
            Assert.True(UICamera.Tap(picker.startPrayButton.gameObject));
            RunFramesUntil(() => PrayManager.Instance.prayPlayersDic[friendID].use_status == 1);
            UnityEngine.Object.Destroy(picker.gameObject);
        }

        [Fact]
        public void FreeFriendsComeFirstInThePickerAndAFriendsRestCountsDown()
        {
            NewPlayer();
            string cooperator = ServerManager.cooperatorID;
            try
            {
                // The heroes the player has met pray with the Monkey King on this platform.
                ServerManager.cooperatorID = "3";
                Table<SymbolsTable>(ConfigType.Symbols);
                Table<MonsterTable>(ConfigType.MonsterTable);
                Temple();
                Assert.Equal(new[] { "MK", "10400", "10100", "10200" }, PrayManager.Instance.prayPlayersList.ConvertAll(p => p.id).ToArray());

                BombView1 fire = PrayManager.Instance.bombView1List[0];
                Pray(fire, "10100");
                // The seats of a bomb being prayed for open the picker for more friends.
                Wire(fire.seats, fire, "OpenSelectFriendsView");
                Assert.True(UICamera.Tap(fire.seats));
                Assert.Equal(new[] { "MK", "10400", "10200", "10100" }, PrayManager.Instance.prayPlayersList.ConvertAll(p => p.id).ToArray());

                PrayPlayer praying = PrayManager.Instance.prayPlayersDic["10100"];
                Assert.Equal(3600, praying.remainTime);
                EngineLoop.RunFrames(31);
                Assert.Equal(3599, praying.remainTime);
                Assert.Equal(0, PrayManager.Instance.prayPlayersDic["MK"].remainTime);

                // One second of rest left, as the server may answer it.
                praying.use_status = 2;
                praying.remainTime = 1;
                EngineLoop.RunFrames(31);
                Assert.Equal(0, praying.use_status);
                Assert.Equal(0, praying.remainTime);
            }
            finally
            {
                ServerManager.cooperatorID = cooperator;
            }
        }

        const string LevelStars = "{ \"components\": [\"WorldMap_LeveStars\"], \"fields\": { \"obj_Stars\": [{}, {}, {}] } }";

        // The world map scene: a button for each level of the table and the lock of the first locked section.
        static WorldMapController WorldMap()
        {
            UseTables();
            UsePrefab("Profabs/WorldMap/LevelStars", LevelStars);
            Table<PotionTable>(ConfigType.PotionTable);
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.LoadPotionOwn();
            DataBaseManager.instance.CloseDB();
            EngineLoop.Frame();

            new GameObject("UI Camera", typeof(UICamera));
            GameObject root = new GameObject("WorldMap");
            root.SetActive(false);
            WorldMapController map = root.AddComponent<WorldMapController>();
            for (int levelID = 0; levelID < 4; levelID++)
            {
                GameObject button = new GameObject("Level" + levelID, typeof(BoxCollider));
                button.transform.parent = root.transform;
                GameRun.AddTo<LevelButtonView>(button).levelID = levelID;
            }
            GameObject section = new GameObject("Section0");
            section.transform.parent = root.transform;
            map.sectionLockViews = new SectionLockView[] { GameRun.AddTo<SectionLockView>(section) };
            FillParts(root);
            root.SetActive(true);
            EngineLoop.Frame();
            return map;
        }

        static LevelButtonView Button(WorldMapController map, int levelID)
        {
            return map.levelsDic[levelID];
        }

        [Fact]
        public void TheWorldMapOpensTheLevelsWonAndTheNextOne()
        {
            NewPlayer();
            WonLevels(0, 1);
            WorldMapController map = WorldMap();

            Assert.Equal(new[] { 0, 1, 2, 3 }, new List<int>(map.levelsDic.Keys).ToArray());
            Assert.True(Button(map, 1).levelIcon.enabled);
            Assert.True(Button(map, 1).GetComponent<BoxCollider>().enabled);
            Assert.False(Button(map, 1).chaGo.activeSelf);
            Assert.False(Button(map, 2).levelIcon.enabled);
            Assert.True(Button(map, 2).chaGo.activeSelf);
            Assert.True(Button(map, 2).GetComponent<BoxCollider>().enabled);
            Assert.Equal(3, PlayerPrefs.GetInt("flaglevel"));
            Assert.False(Button(map, 3).GetComponent<BoxCollider>().enabled);

            // The locked section is not reached yet: its key count shows, with no unlock.
            SectionLockView section = map.sectionLockViews[0];
            Assert.True(section.gameObject.activeSelf);
            Assert.True(section.lockNodeGO.activeSelf);
            Assert.False(section.unlockButton.gameObject.activeSelf);
            Assert.Equal(2, SectionLockView.needKey);
        }

        [Fact]
        public void TheFirstLevelOfALockedSectionWaitsForItsKeys()
        {
            NewPlayer();
            WonLevels(0, 1, 2);
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePotionData(9001, 2);
            DataBaseManager.instance.CloseDB();
            WorldMapController map = WorldMap();

            Assert.False(Button(map, 2).chaGo.activeSelf);
            Assert.False(Button(map, 3).GetComponent<BoxCollider>().enabled);
            Assert.False(Button(map, 3).chaGo.activeSelf);

            SectionLockView section = map.sectionLockViews[0];
            Assert.True(section.lockNodeGO.activeSelf);
            Assert.Equal(2, SectionLockView.totalKey);
            Assert.Equal(1f, section.progressSlider.value);
        }

        [Fact]
        public void ARevivingHerosTimeBarFollowsHimThroughTheLevelCamera()
        {
            GameRun.Boot();
            UseTables();
            Camera level = Camera.main;
            level.transform.position = new Vector3(0, 10, -10);
            new GameObject("Anchor_BL");
            GameObject hero = new GameObject("Hero");
            hero.transform.position = new Vector3(2, 0, 3);
            HeroReviveFXCtrl grave = hero.AddComponent<HeroReviveFXCtrl>();
            EngineLoop.Frame();

            Transform bar = GameObject.Find("Anchor_BL").transform.GetChild(0);
            Vector3 expected = level.WorldToScreenPoint(hero.transform.position) * (720f / Screen.height);
            Assert.Equal(new Vector3(expected.x, expected.y, 0), bar.localPosition);

            hero.transform.position = new Vector3(-4, 0, 1);
            EngineLoop.Frame();
            expected = level.WorldToScreenPoint(hero.transform.position) * (720f / Screen.height);
            Assert.Equal(new Vector3(expected.x, expected.y, 0), bar.localPosition);
        }

        [Fact]
        public void TheAllyTowersTakenIntoALevelAreTheSlotsSaved()
        {
            GameRun.NewPlayer();
            // The ally selection saves a tower id for each slot, 0 when the slot is empty.
            PlayerPrefs.SetInt("allytower0", 20100);
            PlayerPrefs.SetInt("allytower1", 0);
            PlayerPrefs.SetInt("allytower2", 23500);
            PlayerPrefs.SetInt("allytower3", 23600);
            WorldMapController.LoadTowerConfig();
            Assert.Equal(new[] { 20100, 0, 23500 }, AllyTowerConfiger.AllyTowers.ToArray());

            // The bought fourth slot goes in too; loading again replaces the list.
            PlayerPrefs.SetInt(Const.NewAllyTowerSlot, 1);
            WorldMapController.LoadTowerConfig();
            Assert.Equal(new[] { 20100, 0, 23500, 23600 }, AllyTowerConfiger.AllyTowers.ToArray());
        }

        [Fact]
        public void TheHeroesChosenOnTheMapGoIntoTheLevelWhileItsChestsStartFromNone()
        {
            GameRun.Boot();
            Assert.True(WorldMapManager.Instance.IsWuKongSelect);
            WorldMapManager.Instance.IsZhuSelect = true;
            GameObject chestMonster = new GameObject("ChestMonster");
            chestMonster.transform.position = new Vector3(1, 0, 2);
            ChestController.Instance.CreateChest(chestMonster.transform);
            ChestController.Instance.CreateChest(chestMonster.transform);
            Assert.Equal(2, ChestController.Instance.chestNum);

            GameRun.LoadScene("TableMD5ErrorScene");
            Assert.True(WorldMapManager.Instance.IsWuKongSelect);
            Assert.True(WorldMapManager.Instance.IsZhuSelect);
            Assert.False(WorldMapManager.Instance.IsShaSelect);
            Assert.Equal(0, ChestController.Instance.chestNum);
        }

        [Fact]
        public void TheCardPlayersHeroesAreTheirTowersAndOfferTheNextLevelsTheyMayLearn()
        {
            GameRun.Boot();
            PlayerPrefs.SetString("playerNickName", "wukong");

            NetPlayer player = NetPlayer.Instance;
            EngineLoop.Frame();
            Assert.Equal("wukong", player.GetPlayerUUID());
            Assert.Equal(1, Assert.Single(player.GetPlayerBaseInfo().gems).Value);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, player.GetPlayerCardsInfo().defenceCards.ToArray());

            // The shipped towers: the Monkey King at level 1 with nothing learned, offered the table's level-1 gorilla.
            HeroLevelProperty monkeyKing = player.GetMonkeyKingProperty();
            Assert.Equal(1, monkeyKing.heroLevel);
            Assert.Empty(monkeyKing.abilityAndLevelList);
            Assert.Empty(monkeyKing.equipedIDlist);
            AbilityAndLevel gorilla = Assert.Single(player.GetMKCanLearnAbility());
            Assert.Equal(HeroAbilityEnum.Gorilla, gorilla.heroAbility);
            Assert.Equal(1, gorilla.abilityLevel);
        }
    }
}
