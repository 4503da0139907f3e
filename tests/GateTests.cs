using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A gate's endless mode: its entry panel opened from the world map's gate, the gate played in gate mode (its orbs,
    // its first wave's dialogue, its waves and chests, its result) and its progress, kept in the save's EndlessTable,
    // reset from the panel.
    public class GateTests
    {
        static GateEntryController OpenGate()
        {
            WorldMapController map = WorldMapTests.WorldMap();
            Assert.True(UICamera.Tap(map.GetComponentInChildren<WorldGateScript>().gameObject));
            return Object.FindObjectOfType<GateEntryController>();
        }

        // Next: the gate's scene loads through the loading view and is laid out as it holds it, its tower's place numbered
        // and a chest's spot.
        static BattleTests.Level StartGate(GateEntryController panel, string waves, bool withDefenders)
        {
            Assert.True(UICamera.Tap(panel.nextButton));
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Gate_Forest");
            BattleTests.Level scene = BattleTests.LayOutLevel(waves, withDefenders);
            foreach (InitUnitInfo info in scene.level.initialUnitsRoot.GetComponentsInChildren<InitUnitInfo>()) info.towerOrder = 1;
            Transform chestSpot = new GameObject("chest0").transform;
            chestSpot.parent = scene.level.initialChestRoot;
            chestSpot.position = IsoUtility.Vec3DToIso(new Vector3(0f, 0f, 3f));
            return scene;
        }

        static int SavedWave()
        {
            return GameManager.readEndlessTableFieldIntValue("waveIndex");
        }

        // The forest gate tapped on the map opens its panel: its name, no progress, its cups, the coins of its chest
        // wave, the new player's two allies in its slots. Next starts it in gate mode, with the gate's orbs and its
        // heroes; for a player whose language is Chinese, its first wave's dialogue holds the game until a tap goes
        // past its one line.
        [Fact]
        public void AGateOnTheMapOpensItsPanelAndNextStartsItWithItsDialogue()
        {
            GameRun.NewPlayer();
            GateEntryController panel = OpenGate();
            Assert.Equal(0, GateEntryController.selectedGateID);
            Assert.Equal("Endless Forest", panel.mapNameLabel.text);
            Assert.Equal("0", panel.currentWaveNumLabel.text);
            Assert.Equal("Survive 10 waves", panel.achievementCups[0].GetComponentInChildren<UILabel>().text);
            Assert.Equal("x100", ((UILabel)GameRun.Field(panel.waveRewardGrid.GetComponentInChildren<FeedBackItemCtrl>(), "label_Num")).text);
            Assert.Equal(20100, panel.selectedAllyCardsMgr.selectedAllyCards[0].allyCard.towerID);
            Assert.Equal(23500, panel.selectedAllyCardsMgr.selectedAllyCards[1].allyCard.towerID);
            Assert.True(WorldMapManager.Instance.IsWuKongSelect && WorldMapManager.Instance.IsZhuSelect && !WorldMapManager.Instance.IsShaSelect);

            Localization.language = "Chinese";
            BattleTests.Level scene = StartGate(panel, BattleTests.OneWave, true);
            EngineLoop.Frame();
            Assert.True(scene.game.isGateMode);
            Assert.Equal(20f, scene.game.Gold);
            DialogPanelController dialog = scene.ui.dialogPanel;
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("悟空", dialog.titleLabel.text);
            // The label is higher than one line of its font, so the line is indented as a wrapped one.
            Assert.Equal("　师父，妖怪来了！您站好，俺老孙去打发它们。", dialog.dialogLabel.text);
            Assert.True(scene.game.Paused);
            Assert.True(UICamera.Tap(dialog.bgSprite));
            Assert.False(dialog.gameObject.activeSelf);
            Assert.False(scene.game.Paused);
        }

        // Tang Seng falls in the gate and the revive is given up: the gate's lose result shows, not a level's defeat.
        [Fact]
        public void AGateLostWithTheReviveGivenUpShowsItsLoseResult()
        {
            GameRun.NewPlayer();
            BattleTests.Level scene = StartGate(OpenGate(), BattleTests.OneWave, false);
            GameRun.RunFramesUntil(() => Object.FindObjectOfType<ReviveTsUIController>() != null);
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(Object.FindObjectOfType<ReviveTsUIController>(), "gobj_ButtonGiveUp")));
            GameRun.RunFramesUntil(() => scene.ui.gateLoseResultPanel.gobj_Panel.activeSelf);
            Assert.True(scene.ui.gateLoseResultPanel.gobj_LoseTitle.activeSelf);
            Assert.False(scene.ui.lostPanel.gameObject.activeSelf);
        }

        // Three waves without monsters: the second is a save wave, so the gate's progress is kept once it is cleared;
        // the third is the chest wave, whose chest goes when its time runs out, and the gate is won. Back on the map the
        // panel shows the progress kept; its reset, asked and confirmed, clears it for an energy point.
        [Fact]
        public void AGateKeepsItsProgressUntilTheResetClearsIt()
        {
            GameRun.NewPlayer();
            const string emptyWaves = "[{'Delay':0.0,'PathWaves':[]},{'Delay':0.0,'PathWaves':[]},{'Delay':0.0,'PathWaves':[]}]";
            BattleTests.Level scene = StartGate(OpenGate(), emptyWaves, true);
            GameRun.RunFramesUntil(() => UnitManager.GetUnitByTypeID(33500) != null);
            Assert.Equal(2, SavedWave());
            GameRun.RunFramesUntil(() => scene.ui.gateWinResultPanel.gobj_Panel.activeSelf);
            Assert.Null(UnitManager.GetUnitByTypeID(33500));
            Assert.True(scene.ui.gateWinResultPanel.gobj_WinTitle.activeSelf);
            Assert.True(UICamera.Tap(scene.ui.gateWinResultPanel.gobj_Panel.transform.Find("Home").gameObject));
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "WorldMap");

            GateEntryController panel = OpenGate();
            Assert.Equal("3", panel.currentWaveNumLabel.text);
            Assert.True(UICamera.Tap(panel.resetButton));
            Assert.True(panel.confirmResetPanel.gameObject.activeSelf);
            Assert.True(UICamera.Tap(panel.resetOkButton));
            Assert.False(panel.confirmResetPanel.gameObject.activeSelf);
            Assert.Equal(0, SavedWave());
            Assert.Equal("0", panel.currentWaveNumLabel.text);
            Assert.Equal(29, EnergyManager.Instance.GetEnergyOwn());
        }
    }
}
