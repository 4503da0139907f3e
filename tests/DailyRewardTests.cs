/*
 * Checks the daily reward flow against the game server stub. NewPlayerWithServer must run first,
 * because the menu's reward manager asks the server as soon as it starts and reads the server
 * address from PlayerPrefs. The test opens the panel through the menu's click path, claims day
 * one's 100 coins, and checks both the in-memory coins and the saved value. It then closes and
 * reopens the panel and checks that the claimed state and the countdown come back from the server.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The daily reward: the world map's button opens the panel with the day's reward, which is claimed through the
    // game server and kept in the save.
    public class DailyRewardTests
    {
        // The world map's menu with its daily reward button (the manager on it asks the server at its start).
        static GameObject MenuWithDailyRewardButton()
        {
            // NewPlayerWithServer runs no PreLoader, so these tables are loaded here and stored
            // where Configurations looks them up. The frame afterwards lets the new objects' start
            // code run.
            GameRun.Table<DailyRewardTable>(ConfigType.DailyReward);
            GameRun.Table<LevelConfigTable>(ConfigType.LevelConfig);
            GameRun.Table<PotionTable>(ConfigType.PotionTable);
            GameRun.Table<SymbolsTable>(ConfigType.Symbols);
            GameRun.Table<MonsterTable>(ConfigType.MonsterTable);
            GameRun.Table<BombTable>(ConfigType.BombTable);
            EngineLoop.Frame();

            GameObject camera = new GameObject("UI Camera", typeof(UICamera));
            GameObject menu = new GameObject("Menu");
            menu.transform.parent = camera.transform;
            GameRun.AddTo<MenuButton>(menu);
            GameObject button = new GameObject("1_ShowDailyReward_Button", typeof(BoxCollider));
            button.transform.parent = menu.transform;
            GameRun.AddTo<DailyRewardManager>(button);
            // The tap reaches the menu's MenuItemOnClick through this message, as it does on the
            // map, rather than calling the manager directly.
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = menu;
            message.functionName = "MenuItemOnClick";
            // PlayerPrefs returns "" for a key that is not set, so the wait ends once the
            // manager's server answer has written this key.
            GameRun.RunFramesUntil(() => PlayerPrefs.GetString("SelectDailyRewardToMsg") != "");
            return button;
        }

        static DailyRewardController OpenPanel(GameObject button)
        {
            Assert.True(UICamera.Tap(button));
            EngineLoop.Frame();
            return UnityEngine.Object.FindObjectOfType<DailyRewardController>();
        }

        static DailyRewardView Tile(DailyRewardController panel, int day)
        {
            // Days count from one and the tiles from zero, so day 1 is child 0. This relies on the
            // grid holding its tiles in day order.
            return panel.uiGrid.transform.GetChild(day - 1).GetComponent<DailyRewardView>();
        }

        [Fact]
        public void TheDaysRewardIsClaimedOnceThenThePanelCountsDownToTheNext()
        {
            GameRun.NewPlayerWithServer();
            GameObject button = MenuWithDailyRewardButton();
            Assert.True(button.GetComponent<DailyRewardManager>().mark.activeSelf);
            int coins = TempleData.Instance.GetCoins();

            DailyRewardController panel = OpenPanel(button);
            Assert.Equal(7, panel.uiGrid.transform.childCount);
            Assert.Equal(100, Tile(panel, 1).dailyReward.itemValue);
            Assert.True(Tile(panel, 1).boundSprite.enabled);
            Assert.False(Tile(panel, 1).hadGotSprite.enabled);
            Assert.Equal(DailyRewardType.Gem, Tile(panel, 2).dailyReward.type);
            Assert.True(panel.getButton.activeSelf);

            Assert.True(UICamera.Tap(panel.getButton));
            // The claim goes through the server, so frames keep running until the answer opens the
            // reward popup.
            GameRun.RunFramesUntil(() => panel.rewardPopUpPanel.activeSelf);
            Assert.Equal(coins + 100, TempleData.Instance.GetCoins());
            // Reads the saved resources back, not only TempleData's in-memory coins, to show that
            // the claim was written to the save.
            Assert.Equal(coins + 100, LuckyDrawTests.SavedResources()[PlayerResource.coinName]);
            Assert.StartsWith("100 ", panel.rewardContentLabel.text);
            Assert.False(panel.getButton.activeSelf);
            DailyRewardTable table = (DailyRewardTable)Configurations.Instance.GetTabelByTabelType(ConfigType.DailyReward);
            // One claim leaves exactly one entry in the table's dataTimeList.
            Assert.Single(table.dataTimeList);

            // Closed, the button asks the server again; opened again, the panel shows the day claimed and the server's
            // wait for the next one, with no Get button.
            Assert.True(UICamera.Tap(panel.transform.Find("Close").gameObject));
            GameRun.RunFramesUntil(() => !button.GetComponent<DailyRewardManager>().mark.activeSelf);
            panel = OpenPanel(button);
            // One more frame after opening lets the panel apply the server's answer before the
            // tiles are checked.
            EngineLoop.Frame();
            Assert.True(Tile(panel, 1).hadGotSprite.enabled);
            Assert.False(panel.getButton.activeSelf);
            Assert.True(panel.remainTimeLabel.transform.parent.gameObject.activeSelf);
            // The server's wait reads just under a full day, because the claim was made moments
            // earlier.
            Assert.Equal("23h 59m", panel.remainTimeLabel.text);
            Assert.Equal(coins + 100, LuckyDrawTests.SavedResources()[PlayerResource.coinName]);
        }
    }
}
