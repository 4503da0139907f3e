using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The temple's allies panel: the collected allies shown, one chosen and upgraded with coins, starred up with soul stones.
    public class AlliesTests
    {
        // The temple's allies entrance tapped on the world map: the temple opens with the panel TempleItemTable names
        // for it.
        static AllyManagementUiControl AlliesPanel()
        {
            GameRun.EnterTemple(4);
            return UnityEngine.Object.FindObjectOfType<AllyManagementUiControl>();
        }

        static int SavedLevel(int allyID)
        {
            DataBaseManager.instance.OpenDB();
            DBCollectedAllyData ally = DataBaseManager.instance.GetCollectedAllyDic()[allyID];
            DataBaseManager.instance.CloseDB();
            return ally.level;
        }

        [Fact]
        public void AnAllyChosenOnThePanelIsUpgradedWithCoinsAndItsLevelSaved()
        {
            GameRun.NewPlayer();
            AllyManagementUiControl panel = AlliesPanel();
            MonsterView[] cells = panel.GetComponentsInChildren<MonsterView>();

            // The collected allies show first and the first is chosen; the one not collected is hidden.
            Assert.Equal(new[] { "ally_20100", "ally_23500", Const.UnidentifiyMonsterName }, Array.ConvertAll(cells, c => c.iconSprite.spriteName));
            Assert.False(cells[2].GetComponent<BoxCollider>().enabled);
            Assert.Equal(20100, panel.curMonsterDefault.monsterID);

            Assert.True(UICamera.Tap(cells[1].gameObject));
            Assert.Equal(23500, panel.curMonsterDefault.monsterID);
            Assert.Equal("120", panel.nowUpdateCoin.text);
            int coins = TempleData.Instance.GetCoins();

            Assert.True(UICamera.Tap(panel.levelUpbyCoinBt));
            Assert.Equal(coins - 120, TempleData.Instance.GetCoins());
            Assert.Equal(2, SavedLevel(23500));
            Assert.Equal(1, SavedLevel(20100));
            Assert.Equal("180", panel.nowUpdateCoin.text);
            // The button waits before it takes another touch.
            Assert.False(UICamera.Tap(panel.levelUpbyCoinBt));
            EngineLoop.RunFrames(45);
            Assert.True(panel.levelUpbyCoinBt.GetComponent<BoxCollider>().enabled);

            // The level is what the table reads again with the collected allies.
            LevelUpAllyTable table = new LevelUpAllyTable();
            table.LoadTable();
            CollectedAllyManager.InitAllyData();
            table.UpdateAlliesLevelData(CollectedAllyManager.GetCollectedAllyDic());
            Assert.Equal(2, table.allTableDic[23500].level);
        }

        [Fact]
        public void AnAllyIsStarredUpWithSoulStonesBoughtWithGemsAndItsStarSaved()
        {
            GameRun.NewPlayer();
            AllyManagementUiControl panel = AlliesPanel();
            PotionTable potions = (PotionTable)Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable);
            Assert.Equal(20100, panel.curMonsterDefault.monsterID);
            int gems = TempleData.Instance.GetGems();

            // Without the 10 soul stones the star costs, the gem button buys them (2 gems each); then they star it up.
            Assert.False(panel.starUpbyMate.activeSelf);
            Assert.Equal("20", panel.upStarNeedGem.text);
            Assert.True(UICamera.Tap(panel.starUpbyGem));
            Assert.Equal(gems - 20, TempleData.Instance.GetGems());
            Assert.Equal(10, potions.GetPotionOwn(3002));
            Assert.True(panel.starUpbyMate.activeSelf);

            Assert.True(UICamera.Tap(panel.starUpbyMate));
            Assert.Equal(0, potions.GetPotionOwn(3002));
            DataBaseManager.instance.OpenDB();
            Assert.Equal(2, DataBaseManager.instance.GetCollectedAllyDic()[20100].star);
            DataBaseManager.instance.CloseDB();
        }

        [Fact]
        public void ALevelUpWithTooFewCoinsShowsTheNotEnoughPopupAndTakesNothing()
        {
            GameRun.NewPlayer();
            AllyManagementUiControl panel = AlliesPanel();
            Assert.True(UICamera.Tap(panel.GetComponentsInChildren<MonsterView>()[1].gameObject));
            Assert.Equal("120", panel.nowUpdateCoin.text);
            TempleData.Instance.CostResource(StoreType.Coin, TempleData.Instance.GetCoins() - 80);

            Assert.True(UICamera.Tap(panel.levelUpbyCoinBt));
            PopupNotEnoughDialog popup = UnityEngine.Object.FindObjectOfType<PopupNotEnoughDialog>();
            Assert.Equal(TextLocalization.GetText("UI_Genaric_Desc_Need_More_Coin_String"), ((UILabel)GameRun.Field(popup, "label_Content")).text);
            Assert.Equal(80, TempleData.Instance.GetCoins());
            Assert.Equal(1, SavedLevel(23500));

            // Its OK closes it and opens the store on the coins tab.
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(popup, "gobj_ButtonOK")));
            EngineLoop.Frame();
            Assert.True(popup == null);
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Coin, UnityEngine.Object.FindObjectOfType<StoreDialogMgr>().currentTab);
        }
    }
}
