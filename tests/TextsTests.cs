using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The texts the screens show, read from the localization tables as the player sees them.
    public class TextsTests
    {
        // Level 2's entry panel, opened from the map once level 1 is won: its name, and the hero mode's description
        // with the hero's name in it.
        [Fact]
        public void LevelEntryPanelShowsTheLevelsNameAndTheModeWithItsHero()
        {
            GameRun.NewPlayer(() => { WorldMapTests.WonLevel(0); WorldMapTests.WonLevel(1); });
            WorldMapController map = WorldMapTests.WorldMap();

            Assert.True(UICamera.Tap(map.levelsDic[2].gameObject));
            LevelEntryPanelController panel = Object.FindObjectOfType<LevelEntryPanelController>();
            Assert.Equal("River Crossing", panel.titleLabel.text);
            Assert.Equal("Hold the bridge until the last wave has crossed.", panel.levelDesc.text);
            Assert.True(UICamera.Tap(panel.heroModeButton));
            Assert.Equal("Only Pigsy fights here: no allies.", panel.levelDesc.text);
        }

        // The forest gate entered as its entry panel leaves it, by a player whose language is Chinese: as the level
        // starts, its first wave's dialogue holds the game until a tap on it goes past its one line.
        [Fact]
        public void GatesFirstWaveShowsItsDialogueInChinese()
        {
            GameRun.Boot();
            BattleTests.EnterLevelOne();
            GameRun.Table<GateTable>(ConfigType.GateTable);
            GameRun.Table<GateDiffTable>(ConfigType.GateDiffTable);
            GameRun.Table<DialogTable>(ConfigType.DialogTable);
            Localization.language = "Chinese";
            GateEntryController.selectedGateID = 0;
            GateEntryController.selectedGateName = "Gate_Forest";
            GameRun.LoadScene("Gate_Forest");
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.OneWave, true);
            EngineLoop.Frame();

            DialogPanelController dialog = scene.ui.dialogPanel;
            Assert.True(scene.game.isGateMode);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("悟空", dialog.titleLabel.text);
            // The label is higher than one line of its font, so the line is indented as a wrapped one.
            Assert.Equal("　师父，妖怪来了！您站好，俺老孙去打发它们。", dialog.dialogLabel.text);
            Assert.True(scene.game.Paused);
            Assert.True(UICamera.Tap(dialog.bgSprite));
            Assert.False(dialog.gameObject.activeSelf);
            Assert.False(scene.game.Paused);
        }
    }
}
