using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The lucky draw screen: draws paid with sticks (keys), sticks bought with gems when the player lacks them, the
    // cup shaken and the rewards shown and saved.
    public class LuckyDrawTests
    {
        static void Set(object script, string field, object value)
        {
            script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(script, value);
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        // A part of the screen under the screen's object, its link back to the screen's controller set, its own parts
        // made as the scene's load gives them.
        static T Piece<T>(LuckyDrawController main, string field, string back) where T : MonoBehaviour
        {
            T piece = Child(main.gameObject, field).AddComponent<T>();
            Set(piece, back, main);
            Set(main, field, piece);
            return piece;
        }

        static void Button(GameObject button, Component target)
        {
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = target.gameObject;
            message.functionName = "OnButtonClick";
        }

        // The lucky draw screen as its scene lays it out: the controller, the boxes with their draw buttons (2D), the
        // two stick cups (3D), the rewards with their OK and draw-again buttons, and the popup offering to buy sticks.
        static LuckyDrawController LuckyDrawScreen(UICamera camera)
        {
            GameObject root = Child(camera.gameObject, "LuckyDraw");
            root.SetActive(false);
            LuckyDrawController main = root.AddComponent<LuckyDrawController>();

            LuckyDraw2DCtrl flat = Piece<LuckyDraw2DCtrl>(main, "cs2DCtrl", "csMainCtrl");
            Prefabs.FillSerializedFields(flat);

            LuckyDraw3DCtrl cups = Piece<LuckyDraw3DCtrl>(main, "cs3DCtrl", "csMainCtrl");
            LuckyDrawQianTongCtrl qianTong = Child(cups.gameObject, "csQianTongCtrl").AddComponent<LuckyDrawQianTongCtrl>();
            Set(qianTong, "animName", "Shake");
            Set(qianTong, "gobj_GoldenQianTong", new GameObject("Golden", typeof(Animation)));
            Set(qianTong, "gobj_SilverQianTong", new GameObject("Silver", typeof(Animation)));
            ((GameObject)GameRun.Field(qianTong, "gobj_GoldenQianTong")).transform.parent = qianTong.transform;
            ((GameObject)GameRun.Field(qianTong, "gobj_SilverQianTong")).transform.parent = qianTong.transform;
            Prefabs.FillSerializedFields(qianTong);
            Set(cups, "csQianTongCtrl", qianTong);

            LuckyDrawRewardCtrl rewards = Piece<LuckyDrawRewardCtrl>(main, "csRewardCtrl", "csLuckyDrawMainCtrl");
            GameObject rewardItem = Child(rewards.gameObject, "RewardItem");
            Prefabs.FillSerializedFields(rewardItem.AddComponent<FeedBackItemCtrl>());
            Set(rewards, "prefab_Reward", rewardItem);
            Transform[] points = new Transform[10];
            for (int i = 0; i < points.Length; i++) points[i] = Child(rewards.gameObject, "Point" + i).transform;
            Set(rewards, "tf_GridPoints", points);
            Prefabs.FillSerializedFields(rewards);
            Prefabs.FillSerializedFields((LuckyDrawButton)GameRun.Field(rewards, "csDrawButton"));
            Button((GameObject)GameRun.Field(rewards, "btn_OK"), rewards);
            Button((GameObject)GameRun.Field(rewards, "btn_ShakeAgain"), rewards);
            rewards.gameObject.SetActive(false);

            LuckyDrawPopupNotEnoughCtrl popup = Piece<LuckyDrawPopupNotEnoughCtrl>(main, "csPopupNotEnoughCtrl", "csDrawMainCtrl");
            Prefabs.FillSerializedFields(popup);
            ((GameObject)GameRun.Field(popup, "gobj_PopupDialog")).SetActive(false);
            Button((GameObject)GameRun.Field(popup, "gobj_ButtonOK"), popup);
            Button((GameObject)GameRun.Field(popup, "gobj_ButtonCancel"), popup);

            Prefabs.FillSerializedFields(main);
            root.SetActive(true);
            EngineLoop.Frame();
            return main;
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

        static Dictionary<string, int> SavedResources()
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
            LuckyDrawController screen = LuckyDrawScreen(GameRun.UiCamera());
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
            Assert.Equal("Draw_1_Name", shown.item.itemName);
            Assert.Equal(200, shown.item.num);
            Assert.Equal(Vector3.zero, shown.transform.localPosition);
            Assert.Equal(400, SavedResources()[PlayerResource.coinName]);
            Assert.Equal(400, TempleData.Instance.GetCoins());

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(rewards, "btn_OK")));
            EngineLoop.Frame();
            Assert.False(rewards.gameObject.activeSelf);
            Assert.Equal(0, grid.childCount);
        }

        // Too few gems for the missing sticks: the popup's OK opens the store where gems are sold, nothing is taken.
        [Fact]
        public void TooFewGemsForTheMissingSticksOpenTheGemStore()
        {
            GameRun.NewPlayerServed();
            LuckyDrawController screen = LuckyDrawScreen(GameRun.UiCamera());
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
    }
}
