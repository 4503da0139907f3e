using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The temple's bombs: friends the server knows pray for a bomb, its charge ends (as time passes, or at once for
    // gems) and the bomb goes into the player's bombs in the save (a bomb used in a level: LevelResultTests).
    public class PrayerAndBombsTests
    {
        // The temple's bomb store (the Temple entrance's second item) entered from the world map, once the server has
        // answered its friends and prayers.
        static void OpenTemple()
        {
            GameRun.ChooseTempleItem<TempBombViewController>(GameRun.EnterTemple(1), 1);
            GameRun.RunFramesUntil(() => PrayManager.Instance.prayPlayersList.Count > 0);
            EngineLoop.Frame();
        }

        static BombView1 Bomb(int index)
        {
            return PrayManager.Instance.bombView1List[index];
        }

        // The picker opened on the bomb, the friend chosen and the prayer started.
        static void Pray(BombView1 bomb, string friendID)
        {
            Assert.True(UICamera.Tap(bomb.openSelectFriendsViewButton));
            EngineLoop.RunFrames(2);
            SelectFriendsPrayViewCtl picker = UnityEngine.Object.FindObjectOfType<SelectFriendsPrayViewCtl>();
            FriendView tile = Array.Find(picker.GetComponentsInChildren<FriendView>(), t => GameRun.Field(t, "player") == PrayManager.Instance.prayPlayersDic[friendID]);
            Assert.True(UICamera.Tap(tile.gameObject));
            Assert.True(UICamera.Tap(picker.startPrayButton.gameObject));
            GameRun.RunFramesUntil(() => bomb.remainTime > 0);
            EngineLoop.RunFrames(2);
        }

        internal static int SavedBombs(int bombID)
        {
            DbAccess save = DataBaseManager.instance.OpenAndReturnDB();
            Mono.Data.Sqlite.SqliteDataReader row = save.ExecuteQuery("SELECT own FROM playerBombTable WHERE bombID = @p0", bombID);
            int own = row.Read() ? row.GetInt32(0) : 0;
            DataBaseManager.instance.CloseDB();
            return own;
        }

        static int Owned(int bombID)
        {
            return ((BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable)).GetBombByID(bombID).own;
        }

        [Fact]
        public void ABombPrayedForIsCollectedWhenChargedOrAtOnceForGems()
        {
            GameRun.NewPlayerServed(() => WorldMapTests.WonLevel(0));
            string server = PlayerPrefs.GetString("ServerUrl");
            PlayerPrefs.SetInt("IsFirstEnterTemple", 1);
            int owned = Owned(11100);

            OpenTemple();
            BombView1 fire = Bomb(0);
            Assert.Equal(11100, fire.bombID);
            Assert.True(Bomb(1).lockSprite.enabled);
            Pray(fire, "MK");
            Assert.True(fire.prayingInfoLabel.activeSelf);
            Assert.Equal("hero-img21a", fire.npcIconList[0].spriteName);
            Assert.False(fire.collectButton.activeSelf);
            Assert.Equal(3600, fire.remainTime);

            // An hour later the player comes back to the temple: the bomb is charged and is collected.
            GameRun.LoadScene("TableMD5ErrorScene");
            GameServer.GameServerStub.PassTime(server, 3600);
            OpenTemple();
            fire = Bomb(0);
            Assert.True(fire.remainTime < 0);
            Assert.True(fire.collectButton.activeSelf);
            Assert.False(fire.openSelectFriendsViewButton.activeSelf);
            Assert.True(UICamera.Tap(fire.collectButton));
            GameRun.RunFramesUntil(() => Owned(11100) == owned + 1);
            Assert.Equal(owned + 1, SavedBombs(11100));
            Assert.True(fire.openSelectFriendsViewButton.activeSelf);
            Assert.False(fire.collectButton.activeSelf);
            // The popup shows the bomb collected; its OK asks the server for the prayers again.
            EngineLoop.Frame();
            NewSimpleDialog collected = UnityEngine.Object.FindObjectOfType<NewSimpleDialog>();
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(collected, "gobj_ButtonOK")));
            GameRun.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<LoadingAndMask>() == null);

            // Prayed for again, the bomb is finished at once for the gems the time left costs.
            TempleData.Instance.AddResource(StoreType.Gem, 100);
            int gems = TempleData.Instance.GetGems();
            Pray(fire, "MK");
            int cost = FinishTimeCostTable.CalcGemValue(3600);
            Assert.Equal(cost.ToString(), fire.finishLabel.text);
            Assert.True(UICamera.Tap(fire.finishButton));
            GameRun.RunFramesUntil(() => Owned(11100) == owned + 2);
            Assert.Equal(owned + 2, SavedBombs(11100));
            Assert.Equal(gems - cost, TempleData.Instance.GetGems());
            Assert.True(fire.openSelectFriendsViewButton.activeSelf);
        }

        [Fact]
        public void FreeFriendsComeFirstInThePickerAndAFriendsRestCountsDown()
        {
            string cooperator = ServerManager.cooperatorID;
            try
            {
                // The heroes the player has met pray with the Monkey King on this platform.
                ServerManager.cooperatorID = "3";
                GameRun.NewPlayerServed(() => WorldMapTests.WonLevel(0));
                PlayerPrefs.SetInt("IsFirstEnterTemple", 1);
                OpenTemple();
                Assert.Equal(new[] { "MK", "10400", "10100", "10200" }, PrayManager.Instance.prayPlayersList.ConvertAll(p => p.id).ToArray());

                BombView1 fire = Bomb(0);
                Pray(fire, "10100");
                // The seats of a bomb being prayed for open the picker for more friends.
                Assert.True(UICamera.Tap(fire.seats));
                Assert.Equal(new[] { "MK", "10400", "10200", "10100" }, PrayManager.Instance.prayPlayersList.ConvertAll(p => p.id).ToArray());

                PrayPlayer praying = PrayManager.Instance.prayPlayersDic["10100"];
                int left = praying.remainTime;
                EngineLoop.RunFrames(31);
                Assert.Equal(left - 1, praying.remainTime);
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
    }
}
