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
    }
}
