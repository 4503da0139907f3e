using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The save database: userData.db made by UserDataUpdater from the bundled default, as WelcomeController
    // starts it, and the player's data written and read through DataBaseManager.
    public class SaveDataTests
    {
        const string Device = "device-1_0";

        static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "userData.db"); } }

        // A first install as WelcomeController starts it: the device id in the key chain, then the save made.
        static void FirstInstall()
        {
            GameRun.Boot();
            UID.UpChainID(Device);
            UserDataUpdater.instance.InitUserData_FirstInstallGame(UUID.getUUID());
        }

        // Changes a saved value behind the game's back, as an edited save file would.
        static void EditSaveFile(string sql, params object[] values)
        {
            DbAccess db = new DbAccess("URI=file:" + SaveFile, null);
            db.ExecuteQuery(sql, values);
            db.CloseSqlConnection();
        }

        [Fact]
        public void FirstInstallMakesTheSaveAndResourcesAreWrittenAndReadBack()
        {
            FirstInstall();

            Assert.True(File.Exists(SaveFile));
            Assert.False(UserDataUpdater.instance.initDBComplete);

            DataBaseManager.instance.OpenDB();
            Assert.Empty(DataBaseManager.instance.GetAllResource());
            DataBaseManager.instance.SavePlayerResource(new Dictionary<string, int> { { PlayerResource.coinName, 30 }, { PlayerResource.GemName, 10 } });
            DataBaseManager.instance.CloseDB();

            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePlayerResource(new Dictionary<string, int> { { PlayerResource.coinName, 45 } });
            Dictionary<string, int> resources = DataBaseManager.instance.GetAllResource();
            DataBaseManager.instance.CloseDB();

            Assert.Equal(2, resources.Count);
            Assert.Equal(45, resources[PlayerResource.coinName]);
            Assert.Equal(10, resources[PlayerResource.GemName]);
        }

        [Fact]
        public void CollectedAllyIsSavedAndReadBack()
        {
            FirstInstall();
            DBCollectedAllyData ally = new DBCollectedAllyData();
            ally.allyID = 20100;
            ally.monsterID = 20101;
            ally.collectedNum = 1;
            ally.level = 1;
            ally.star = 2;

            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SaveCollectedAlly(ally);
            ally.level = 3;
            DataBaseManager.instance.SaveCollectedAlly(ally);
            DataBaseManager.instance.CloseDB();

            DataBaseManager.instance.OpenDB();
            Dictionary<int, DBCollectedAllyData> allies = DataBaseManager.instance.GetCollectedAllyDic();
            DataBaseManager.instance.CloseDB();

            DBCollectedAllyData saved = Assert.Single(allies.Values);
            Assert.Equal(20100, saved.allyID);
            Assert.Equal(20101, saved.monsterID);
            Assert.Equal(1, saved.collectedNum);
            Assert.Equal(3, saved.level);
            Assert.Equal(2, saved.star);
        }

        // The callers pass how many more of a monster were collected (MonsterViewController, DailyRewardController),
        // so each call adds to the saved number.
        [Fact]
        public void CollectedMonsterAddsToTheSavedNumber()
        {
            FirstInstall();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.CollectedMonster(new Dictionary<int, int> { { 32000, 1 } });
            DataBaseManager.instance.CollectedMonster(new Dictionary<int, int> { { 32000, 2 }, { 32100, 1 } });
            DataBaseManager.instance.CloseDB();

            DbAccess db = new DbAccess("URI=file:" + SaveFile, null);
            SqliteDataReader reader = db.ExecuteQuery("SELECT collectNum FROM playerMonsterTable WHERE monsterID = @p0", 32000);
            Assert.True(reader.Read());
            int collected = reader.GetInt32(0);
            db.CloseSqlConnection();
            Assert.Equal(3, collected);
        }

        // After an update the save is kept only if every row is signed with the device id: the rows the first
        // run writes (the starting hero, resources, a gem purchase, the tutorial checkpoint) must all pass.
        [Fact]
        public void UpdateKeepsASaveWrittenByTheGame()
        {
            FirstInstall();
            DataBaseManager.instance.InitTable2();
            DataBaseManager.instance.InitTable2();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePlayerResource(new Dictionary<string, int> { { PlayerResource.GemName, 10 } });
            DataBaseManager.instance.BuyGems(100);
            DataBaseManager.instance.UpdateTaskTable(0, "Tutorial_Action_Tap_Confirm_EndTuto");
            DataBaseManager.instance.CloseDB();

            UserDataUpdater.instance.InitUserData_FirstUpdateGame(UUID.getUUID());

            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*_CheckSigError"));
            DataBaseManager.instance.OpenDB();
            List<DataBaseManager.HeroIDAndLevel> heroes = DataBaseManager.instance.SelectHeros();
            Assert.Equal(10, DataBaseManager.instance.GetAllResource()[PlayerResource.GemName]);
            Assert.Equal(100, DataBaseManager.instance.GetSumOfTransactionGems());
            Assert.Equal("Tutorial_Action_Tap_Confirm_EndTuto", DataBaseManager.instance.SelectTaskTable(0));
            DataBaseManager.instance.CloseDB();
            DataBaseManager.HeroIDAndLevel hero = Assert.Single(heroes);
            Assert.Equal(1, hero.heroID);
            Assert.Equal(1, hero.level);
        }

        // An edited value no longer matches its signature: the update puts the save aside and starts afresh.
        [Fact]
        public void UpdateResetsAnEditedSave()
        {
            FirstInstall();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePlayerResource(new Dictionary<string, int> { { PlayerResource.GemName, 10 } });
            DataBaseManager.instance.CloseDB();
            EditSaveFile("UPDATE playerResourcesTabel SET resourceValue = @p0 WHERE resourceName = @p1", 5000, PlayerResource.GemName);

            UserDataUpdater.instance.InitUserData_FirstUpdateGame(UUID.getUUID());

            Assert.Single(Directory.GetFiles(Application.persistentDataPath, "*_CheckSigError"));
            Assert.False(UserDataUpdater.instance.initDBComplete);
            DataBaseManager.instance.OpenDB();
            Assert.Empty(DataBaseManager.instance.GetAllResource());
            DataBaseManager.instance.CloseDB();
        }

        // While playing, an edited row is left out of what is read and the player is sent to the signature-error
        // scene.
        [Fact]
        public void ReadingAnEditedRowSendsThePlayerToTheSignatureErrorScene()
        {
            FirstInstall();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.SavePlayerResource(new Dictionary<string, int> { { PlayerResource.coinName, 30 }, { PlayerResource.GemName, 10 } });
            DataBaseManager.instance.CloseDB();
            EditSaveFile("UPDATE playerResourcesTabel SET resourceValue = @p0 WHERE resourceName = @p1", 5000, PlayerResource.GemName);

            DataBaseManager.instance.OpenDB();
            Dictionary<string, int> resources = DataBaseManager.instance.GetAllResource();
            DataBaseManager.instance.CloseDB();
            EngineLoop.Frame();

            Assert.Equal(30, Assert.Single(resources).Value);
            Assert.Equal(1, PlayerPrefs.GetInt("SigError"));
            Assert.Equal("SigCheckError", Application.loadedLevelName);
        }

        // A normal launch makes a missing save from the default and keeps an existing one.
        [Fact]
        public void ContinueGameMakesAMissingSaveAndKeepsAnExistingOne()
        {
            GameRun.Boot();
            UID.UpChainID(Device);
            UserDataUpdater.instance.initDBComplete = true;

            UserDataUpdater.instance.InitUserData_ContinueGame(UUID.getUUID());

            Assert.True(File.Exists(SaveFile));
            Assert.False(UserDataUpdater.instance.initDBComplete);
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.recordRedeemCode("Package_5_already_Purchase");
            DataBaseManager.instance.CloseDB();
            UserDataUpdater.instance.initDBComplete = true;

            UserDataUpdater.instance.InitUserData_ContinueGame(UUID.getUUID());

            Assert.True(UserDataUpdater.instance.initDBComplete);
            DataBaseManager.instance.OpenDB();
            Assert.True(DataBaseManager.instance.existRedeemCode("Package_5_already_Purchase"));
            Assert.False(DataBaseManager.instance.existRedeemCode("Package_6_already_Purchase"));
            DataBaseManager.instance.CloseDB();
        }

        // The store's order rows: a pending order has an empty receipt (what the purchase handlers look for), and
        // the receipt is put on it later.
        [Fact]
        public void PendingOrderGetsItsReceipt()
        {
            FirstInstall();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.InsertOrder("1500000000_42", string.Empty, "42", string.Empty);
            string[] pending = Assert.Single(DataBaseManager.instance.SelectAllOrders());
            DataBaseManager.instance.UpdateOrder(pending[0], "{receipt}", pending[2], "gems_100", null);
            string[][] orders = DataBaseManager.instance.SelectAllOrders();
            Assert.Equal(0, DataBaseManager.instance.GetIAPData(3).count);
            DataBaseManager.instance.CloseDB();

            Assert.Equal(new[] { "1500000000_42", string.Empty, "42", string.Empty, string.Empty }, pending);
            Assert.Equal(new[] { "1500000000_42", "{receipt}", "42", "gems_100", string.Empty }, Assert.Single(orders));
        }

        // Opens and closes are counted: a close inside another caller's open leaves that caller's connection open.
        [Fact]
        public void NestedCloseLeavesTheOuterConnectionOpen()
        {
            FirstInstall();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.OpenDB();
            DataBaseManager.instance.CloseDB();

            Assert.True(DataBaseManager.IsDBOpened);
            DataBaseManager.instance.SaveExtraData(1001, "0110");
            Assert.Equal("0110", DataBaseManager.instance.GetExtraData(1001));
            Assert.Null(DataBaseManager.instance.GetExtraData(1002));
            DataBaseManager.instance.CloseDB();

            Assert.False(DataBaseManager.IsDBOpened);
            Assert.Throws<InvalidOperationException>(() => DataBaseManager.instance.GetExtraData(1001));
        }

        // The bundled default is the Base64 text of an SQLite file, the format DBFileConvert reads and writes.
        [Fact]
        public void DefaultDataConvertsToADatabaseAndBack()
        {
            GameRun.Boot();
            string folder = Application.persistentDataPath;
            string text = Path.Combine(Start.Scenes.RepoRoot(), "src", "Resources", "DefaultDB", "DefaultUserData.txt");
            DBFileConvert convert = new GameObject("DBFileConvert").AddComponent<DBFileConvert>();

            convert.ConvertTxt2DB(text, Path.Combine(folder, "default.db"));
            convert.ConvertDB2Txt(Path.Combine(folder, "default.db"), Path.Combine(folder, "default.txt"));

            Assert.Equal(File.ReadAllText(text), File.ReadAllText(Path.Combine(folder, "default.txt")));
            DbAccess db = new DbAccess("URI=file:" + Path.Combine(folder, "default.db"), null);
            SqliteDataReader reader = db.ExecuteQuery("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", "playerResourcesTabel");
            reader.Read();
            Assert.Equal(1, reader.GetInt32(0));
            db.CloseSqlConnection();
        }
    }
}
