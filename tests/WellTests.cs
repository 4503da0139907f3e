using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The coin well of the temple: it fills over time as the server counts it, and is collected through the server.
    public class WellTests
    {
        // The well's part of the temple screen as the scene load gives it, under the UI camera.
        static WellController OpenWell(GameObject camera)
        {
            GameObject root = new GameObject("Well");
            root.transform.parent = camera.transform;
            root.SetActive(false);
            WellController well = GameRun.AddTo<WellController>(root);
            root.SetActive(true);
            EngineLoop.Frame();
            GameRun.RunFramesUntil(() => well.openDialogButton.gameObject.activeSelf);
            EngineLoop.Frame();
            return well;
        }

        [Fact]
        public void TheWellFillsOverTimeAndItsCoinsAreCollectedThroughTheServer()
        {
            GameRun.NewPlayerWithServer();
            string server = PlayerPrefs.GetString("ServerUrl");
            GameObject camera = new GameObject("UI Camera", typeof(UICamera));
            int coins = TempleData.Instance.GetCoins();

            // Just started: 1000 coins over eight hours, none yet.
            WellController well = OpenWell(camera);
            Assert.Equal("0/1000", well.collectTotalLabel.text);
            Assert.False(well.collectButton.isEnabled);
            Assert.True(well.reaminTimeLabel.gameObject.activeSelf);
            EngineLoop.RunFrames(30 * 30);
            Assert.Equal("1/1000", well.collectTotalLabel.text);
            Assert.InRange(well.inSideCollectProgress.value, 0.001f, 0.002f);

            // An hour later the player comes back to the well.
            UnityEngine.Object.Destroy(well.gameObject);
            GameServer.GameServerStub.PassTime(server, 3610);
            well = OpenWell(camera);
            Assert.Equal("125/1000", well.collectTotalLabel.text);
            Assert.True(well.collectButton.isEnabled);
            Assert.InRange(well.outSideCollectProgress.value, 0.125f, 0.127f);

            Assert.True(UICamera.Tap(well.openDialogButton.gameObject));
            Assert.True(well.dialog.activeSelf);
            Assert.True(UICamera.Tap(well.collectButton.gameObject));
            GameRun.RunFramesUntil(() => TempleData.Instance.GetCoins() != coins);
            Assert.Equal(coins + 125, TempleData.Instance.GetCoins());
            Assert.Equal(coins + 125, LuckyDrawTests.SavedResources()[PlayerResource.coinName]);
            NewSimpleDialog shown = UnityEngine.Object.FindObjectOfType<NewSimpleDialog>();
            Assert.StartsWith("125 ", ((UILabel)typeof(NewSimpleDialog).GetField("label_Content", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shown)).text);
            Assert.False(well.dialog.activeSelf);

            // The well starts filling again from empty.
            GameRun.RunFramesUntil(() => well.openDialogButton.gameObject.activeSelf);
            EngineLoop.Frame();
            Assert.Equal("0/1000", well.collectTotalLabel.text);
            Assert.False(well.collectButton.isEnabled);

            // An hour on, with the well still open and the popup closed, it is collected again.
            shown.SendMessage("OnButtonClick", shown.gameObject);
            GameServer.GameServerStub.PassTime(server, 3600);
            EngineLoop.RunFrames(30 * 30);
            Assert.True(well.collectButton.isEnabled);
            Assert.True(UICamera.Tap(well.openDialogButton.gameObject));
            Assert.True(UICamera.Tap(well.collectButton.gameObject));
            GameRun.RunFramesUntil(() => TempleData.Instance.GetCoins() > coins + 125);
        }
    }
}
