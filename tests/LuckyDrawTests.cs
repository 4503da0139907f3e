using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The temple's Fortune entrance: the lucky draw (draws paid with sticks (keys), sticks bought with gems when the
    // player lacks them, the cup shaken and the rewards shown and saved) and the ballot (draws paid with gems).
    public class LuckyDrawTests
    {
        // The temple's Fortune entrance entered from the world map: its first item, the lucky draw, shown.
        static LuckyDrawController LuckyDrawScreen()
        {
            return GameRun.EnterTemple(0).contentParent.GetComponentInChildren<LuckyDrawController>();
        }

        // The saved count of a potion (sticks are potions), 0 with no row.
        internal static int SavedPotion(int potionID)
        {
            DbAccess db = new DbAccess("URI=file:" + System.IO.Path.Combine(Application.persistentDataPath, "userData.db"), null);
            Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery("SELECT own FROM playerPotionTable WHERE potionID = @p0", potionID);
            int own = reader.Read() ? reader.GetInt32(0) : 0;
            db.CloseSqlConnection();
            return own;
        }

        internal static Dictionary<string, int> SavedResources()
        {
            DataBaseManager.instance.OpenDB();
            Dictionary<string, int> resources = DataBaseManager.instance.GetAllResource();
            DataBaseManager.instance.CloseDB();
            return resources;
        }

        // A new player has no silver stick: the draw offers to buy the missing one; OK pays its gems, and the draw
        // goes on with it: the cup shakes, the reward drawn from the table shows and is saved.
        [Fact]
        public void DrawWithoutASticksBuysItWithGemsAndSavesTheReward()
        {
            GameRun.NewPlayer();
            LuckyDrawController screen = LuckyDrawScreen();
            LuckyDraw2DCtrl flat = (LuckyDraw2DCtrl)GameRun.Field(screen, "cs2DCtrl");
            LuckyDrawPopupNotEnoughCtrl popup = (LuckyDrawPopupNotEnoughCtrl)GameRun.Field(screen, "csPopupNotEnoughCtrl");
            LuckyDrawRewardCtrl rewards = (LuckyDrawRewardCtrl)GameRun.Field(screen, "csRewardCtrl");
            Assert.Equal("0", ((UILabel)GameRun.Field(flat, "label_SilverKeyOwn")).text);

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(flat, "btn_SilverOne")));
            Assert.True(((GameObject)GameRun.Field(popup, "gobj_PopupDialog")).activeSelf);
            Assert.Equal("1", ((UILabel)GameRun.Field(popup, "label_Num_Need")).text);
            Assert.Equal("0", ((UILabel)GameRun.Field(popup, "label_Num_Have")).text);
            Assert.Equal("5", ((UILabel)GameRun.Field(popup, "label_Num_Cost")).text);
            Assert.True(((GameObject)GameRun.Field(flat, "gobj_Boxes")).activeSelf);
            Assert.False(rewards.gameObject.activeSelf);

            UnityEngine.Random.seed = 7;
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(popup, "gobj_ButtonOK")));
            Assert.False(((GameObject)GameRun.Field(popup, "gobj_PopupDialog")).activeSelf);
            Assert.Equal(15, SavedResources()[PlayerResource.GemName]);
            Assert.Equal(0, SavedPotion(2001));
            Assert.True(rewards.gameObject.activeSelf);
            Assert.Equal("1", ((UILabel)GameRun.Field((LuckyDrawButton)GameRun.Field(rewards, "csDrawButton"), "label_CostNum")).text);

            GameRun.RunFramesUntil(() => screen.GetRewardMessage());
            EngineLoop.RunFrames(30);
            // With this seed the draw is the table's first silver reward: 200 coins.
            Transform grid = (Transform)GameRun.Field(rewards, "tf_Grid");
            FeedBackItemCtrl shown = Assert.Single(grid.GetComponentsInChildren<FeedBackItemCtrl>());
            Assert.Equal("200 Coins", shown.item.itemName);
            Assert.Equal(200, shown.item.num);
            Assert.Equal(Vector3.zero, shown.transform.localPosition);
            Assert.Equal(400, SavedResources()[PlayerResource.coinName]);
            Assert.Equal(400, TempleData.Instance.GetCoins());

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(rewards, "btn_OK")));
            EngineLoop.Frame();
            Assert.False(rewards.gameObject.activeSelf);
            Assert.Equal(0, grid.childCount);
        }

        // An ally drawn that the player has already is turned into a soul stone: its dialog shows over the rewards, and
        // its OK lets the reward screen's buttons come in.
        [Fact]
        public void AnAllyDrawnAgainBecomesASoulStoneShownInItsDialog()
        {
            GameRun.NewPlayer(() =>
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.SaveCollectedAlly(new DBCollectedAllyData { allyID = 23600, monsterID = 23600, collectedNum = 1, level = 1, star = 3 });
                DataBaseManager.instance.SavePotionData(2002, 1);
                DataBaseManager.instance.CloseDB();
            });
            LuckyDrawController screen = LuckyDrawScreen();
            LuckyDrawRewardCtrl rewards = (LuckyDrawRewardCtrl)GameRun.Field(screen, "csRewardCtrl");
            UIAllyToSoulStone_Manager dialog = (UIAllyToSoulStone_Manager)GameRun.Field(rewards, "csAllyToSoulDlgMgr");

            // With this seed the gold draw gives the ally 23600.
            UnityEngine.Random.seed = 2;
            Assert.True(UICamera.Tap((GameObject)GameRun.Field((LuckyDraw2DCtrl)GameRun.Field(screen, "cs2DCtrl"), "btn_GoldOne")));
            GameRun.RunFramesUntil(() => dialog.gameObject.activeSelf);
            Assert.Equal("1", ((UILabel)GameRun.Field(dialog, "label_SoulStoneNum")).text);
            Assert.Equal(1, SavedPotion(3002));

            Assert.True(UICamera.Tap(dialog.transform.Find("Button_OK").gameObject));
            EngineLoop.RunFrames(60);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(rewards, "btn_OK")));
        }

        // Too few gems for the missing sticks: the popup's OK opens the store where gems are sold, nothing is taken.
        [Fact]
        public void TooFewGemsForTheMissingSticksOpenTheGemStore()
        {
            GameRun.NewPlayerServed();
            LuckyDrawController screen = LuckyDrawScreen();
            LuckyDraw2DCtrl flat = (LuckyDraw2DCtrl)GameRun.Field(screen, "cs2DCtrl");
            LuckyDrawPopupNotEnoughCtrl popup = (LuckyDrawPopupNotEnoughCtrl)GameRun.Field(screen, "csPopupNotEnoughCtrl");

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(flat, "btn_GoldTen")));
            Assert.Equal("10", ((UILabel)GameRun.Field(popup, "label_Num_Need")).text);
            Assert.Equal("200", ((UILabel)GameRun.Field(popup, "label_Num_Cost")).text);
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(popup, "gobj_ButtonOK")));

            StoreDialogMgr store = Object.FindObjectOfType<StoreDialogMgr>();
            Assert.NotNull(store);
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Gem, store.currentTab);
            Assert.Equal(20, SavedResources()[PlayerResource.GemName]);
            Assert.Equal(0, SavedPotion(2002));
            Assert.False(((LuckyDrawRewardCtrl)GameRun.Field(screen, "csRewardCtrl")).gameObject.activeSelf);
        }

        // The ballot, the Fortune entrance's second item: one draw chosen, the cup shaken; its 20 gems are taken and
        // the prize drawn from GatchaTable is given and shown. Without the gems, the choice opens the gem store.
        [Fact]
        public void ABallotDrawTakesItsGemsAndGivesThePrize()
        {
            GameRun.NewPlayerServed();
            BallotViewController ballot = GameRun.ChooseTempleItem<BallotViewController>(GameRun.EnterTemple(0), 1);
            Assert.True(UICamera.Tap(ballot.transform.Find("Shake1").gameObject));
            Assert.True(ballot.testShakeButton.activeSelf);

            UnityEngine.Random.seed = 7;
            Assert.True(UICamera.Tap(ballot.testShakeButton));
            Assert.Equal(0, SavedResources()[PlayerResource.GemName]);
            Assert.False(ballot.testShakeButton.activeSelf);
            LuckDrawContentView shown = null;
            GameRun.RunFramesUntil(() => (shown = Object.FindObjectOfType<LuckDrawContentView>()) != null);
            Assert.Equal("100 Coins", Assert.Single(shown.GetComponentsInChildren<GatchaRewardView>()).label.text);
            Assert.Equal(300, SavedResources()[PlayerResource.coinName]);
            GameRun.RunFramesUntil(() => shown.okButton.activeSelf);
            Assert.True(UICamera.Tap(shown.okButton));
            EngineLoop.Frame();

            Assert.True(UICamera.Tap(ballot.transform.Find("Shake1").gameObject));
            Assert.False(ballot.testShakeButton.activeSelf);
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Gem, Object.FindObjectOfType<StoreDialogMgr>().currentTab);
        }
    }
}
