using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A level's end and its buttons, through its UI (Profabs/InGameUI): the win saved and played, the loss with
    // Tang Seng's revive offered, a hero's skill and a bomb used from their buttons.
    public class LevelResultTests
    {
        // Level 1 entered in its first mode after level 0 was won, the player's resources read from the save, and the
        // level laid out.
        static BattleTests.Level EnterLevel(string waves, bool withDefenders)
        {
            GameRun.Boot();
            BattleTests.EnterLevelOne();
            WorldMapTests.WonLevel(0);
            DataBaseManager.instance.OpenDB();
            TempleData.Instance.LoadPlayerResources();
            DataBaseManager.instance.CloseDB();
            return BattleTests.LayOutLevel(waves, withDefenders);
        }

        static int Coins()
        {
            return TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.coinName];
        }

        // The wave is killed with all five lotuses kept: the kills are counted by type, the result is saved with five
        // stars (the mode's key and scroll), level 2 opens, the level's coins are given and the victory plays.
        [Fact]
        public void AWonLevelIsSavedOpensTheNextAndPlaysTheVictory()
        {
            BattleTests.Level scene = EnterLevel(BattleTests.OneWave, true);
            int coins = Coins();
            GameRun.RunFramesUntil(() => scene.game.GameEnd);
            EngineLoop.Frame();

            Assert.Equal(3, scene.game.UnitsKillCount[30100]);
            Assert.Equal("3", scene.ui.winPanel.killCountLabel.text);
            Assert.True(scene.ui.winPanel.stars.TrueForAll(s => s.gameObject.activeSelf));
            Assert.Contains(2, LevelConfigTable.unlockLevelsList);
            Assert.DoesNotContain(3, LevelConfigTable.unlockLevelsList);
            LevelConfigTable levels = (LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig);
            Assert.Equal(1, levels.GetKeyQuantityByLevelID(1));
            DataBaseManager.instance.OpenDB();
            Assert.Equal(5, DataBaseManager.instance.GetMaxStarAtLevel(1));
            Assert.Equal(900 + int.Parse(scene.ui.winPanel.scoreLabel.text), DataBaseManager.instance.GetTotalScore());
            DataBaseManager.instance.CloseDB();
            Assert.InRange(Coins() - coins, 20, 40);

            WinDirector victory = scene.ui.winPanel.winDirector;
            Assert.Equal(scene.ui.winPanel.scoreLabel.text, ((UILabel)GameRun.Field(victory, "label_CurrentScore")).text);
            GameRun.RunFramesUntil(() => victory.continueObj.activeSelf);
            Assert.True(UICamera.Tap(victory.continueObj.transform.Find("Home").gameObject));
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "WorldMap");
        }

        // Tang Seng falls: the revive is offered for 30 gems, which the new player lacks (the offer stays), then
        // given up: the defeat plays and nothing is saved.
        [Fact]
        public void ALostLevelOffersTheReviveAndOnDeclineShowsTheDefeat()
        {
            BattleTests.Level scene = EnterLevel(BattleTests.OneWave, false);
            GameRun.RunFramesUntil(() => Object.FindObjectOfType<ReviveTsUIController>() != null);
            ReviveTsUIController offer = Object.FindObjectOfType<ReviveTsUIController>();
            Assert.Equal("30", ((UILabel)GameRun.Field(offer, "label_Cost")).text);
            int gems = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName];
            Assert.True(gems < 30);

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(offer, "gobj_ButtonRevive")));
            EngineLoop.Frame();
            Assert.True(offer != null);
            Assert.Equal(gems, TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName]);
            Assert.True(scene.game.GameEnd);

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(offer, "gobj_ButtonGiveUp")));
            EngineLoop.Frame();
            Assert.True(offer == null);
            Assert.True(scene.ui.lostPanel.gameObject.activeSelf);
            // The defeat's pieces come back one after another: the Monkey King first, while the board still waits.
            LoseDirector defeat = scene.ui.lostPanel.loseDirector;
            Transform mk = ((GameObject)GameRun.Field(defeat, "gobj_MK")).transform, board = ((GameObject)GameRun.Field(defeat, "gobj_LoseBoard")).transform;
            GameRun.RunFramesUntil(() => mk.localPosition.y != 10000f);
            Assert.Equal(10000f, board.localPosition.y);
            GameRun.RunFramesUntil(() => defeat.continueObj.activeSelf);
            Assert.NotEqual(10000f, board.localPosition.y);
            DataBaseManager.instance.OpenDB();
            Assert.Equal(0, DataBaseManager.instance.GetMaxStarAtLevel(1));
            DataBaseManager.instance.CloseDB();
        }

        // With the gems for it, the revive takes them and Tang Seng stands again with his full health: the level goes on.
        [Fact]
        public void ARevivePaidInGemsBringsTangSengBack()
        {
            BattleTests.Level scene = EnterLevel(BattleTests.OneWave, false);
            TempleData.Instance.AddResource(StoreType.Gem, 30);
            int gems = TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName];
            GameRun.RunFramesUntil(() => Object.FindObjectOfType<ReviveTsUIController>() != null);
            ReviveTsUIController offer = Object.FindObjectOfType<ReviveTsUIController>();

            Assert.True(UICamera.Tap((GameObject)GameRun.Field(offer, "gobj_ButtonRevive")));
            EngineLoop.Frame();
            Assert.True(offer == null);
            Assert.Equal(gems - 30, TempleData.Instance.GetPlayerReceourcesDict()[PlayerResource.GemName]);
            Assert.False(scene.game.GameEnd);
            Assert.Equal(60f, scene.level.TangShen.HP);
            Assert.Equal(1, scene.game.reviveCount);
            Assert.False(scene.ui.lostPanel.gameObject.activeSelf);
        }

        // Pause and resume. The hero picked by his icon shows his skill buttons; one casts his skill and starts its
        // cooldown. A bomb button casts the bomb's skill and one fewer bomb is saved; with none left it takes no tap.
        [Fact]
        public void PauseAHeroSkillAndABombWorkFromTheirButtons()
        {
            GameRun.Boot();
            BattleTests.EnterLevelOne();
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, true);
            EngineLoop.RunFrames(2);
            Unit hero = scene.level.Wukong;

            // Pause and its panel's resume; the panel's retry and return take taps outside the tutorial.
            Assert.True(UICamera.Tap(scene.ui.transform.Find("PauseButton").gameObject));
            Assert.True(scene.game.Paused && scene.ui.pausePanel.gameObject.activeSelf);
            Assert.True(scene.ui.pausePanel.retryButton.GetComponent<BoxCollider>().enabled);
            Assert.True(UICamera.Tap(scene.ui.pausePanel.transform.Find("ResumeButton").gameObject));
            Assert.False(scene.game.Paused || scene.ui.pausePanel.gameObject.activeSelf);

            Assert.True(UICamera.Tap(scene.ui.heroIconBtn.gameObject));
            EngineLoop.Frame();
            Assert.Same(hero, UnitCommander.Selection);
            Assert.True(scene.ui.heroSkillBtns[0].gameObject.activeSelf);
            Assert.False(scene.ui.heroSkillBtns[1].gameObject.activeSelf);
            Assert.True(UICamera.Tap(scene.ui.heroSkillBtns[0].gameObject));
            Assert.Equal(10141, scene.ui.currentSkillTypeID);
            Assert.Equal("skillCasting", hero.LogicState);
            EngineLoop.Frame();
            Assert.True(SkillButtonManager.instance.GetSkillInfo(10141).curCD > 0f);

            // The second bomb, one in the save: its button casts the bomb unit's second command skill.
            ((BombTable)Configurations.Instance.GetTabelByTabelType(ConfigType.BombTable)).SaveBomb(11200, 1);
            BombView bar = BombView.Instance;
            EngineLoop.Frame();
            Assert.True(UICamera.Tap(bar.bombBtns[1]));
            Unit bombUnit = UnitManager.GetUnitByTypeID(11000);
            Assert.Equal("skillCasting", bombUnit.LogicState);
            Assert.Equal(11200, bombUnit.skillCaster.CurrentUsing().TypeID);
            Assert.Equal(0, BombManager.getCount(11200));
            Assert.Equal(0, PrayerAndBombsTests.SavedBombs(11200));
            EngineLoop.Frame();
            Assert.False(UICamera.Tap(bar.bombBtns[1]));
        }

        // The hero switch has a button for each hero on the field (Wukong alone here); a tap on his selects him and shows
        // the hero's HP.
        [Fact]
        public void AHeroSwitchButtonSelectsItsHero()
        {
            BattleTests.EnterLevelOne();
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, true);
            EngineLoop.RunFrames(2);
            HeroSwitchCtrl heroSwitch = scene.ui.GetComponentInChildren<HeroSwitchCtrl>();
            HeroSwitchButton[] buttons = (HeroSwitchButton[])GameRun.Field(heroSwitch, "csButtons");
            Assert.Equal(10100, buttons[0].heroID);
            Assert.Equal("skill_10100", ((UISprite)GameRun.Field(buttons[0], "sprite_Icon")).spriteName);
            Assert.False(buttons[1].gameObject.activeSelf || buttons[2].gameObject.activeSelf);
            GameObject hp = (GameObject)GameRun.Field(heroSwitch, "gobj_HeroHP");
            Assert.False(hp.activeSelf);

            Assert.True(UICamera.Tap(buttons[0].gameObject));
            EngineLoop.Frame();
            Assert.Same(scene.level.Wukong, UnitCommander.Selection);
            Assert.True(hp.activeSelf);
            Assert.Equal(Vector3.one * 1.25f, buttons[0].transform.localScale);
        }

        // The hero picked by his icon walks to where the player's finger touches the ground.
        [Fact]
        public void AHeroWalksToTheGroundPointTouched()
        {
            BattleTests.EnterLevelOne();
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, true);
            EngineLoop.RunFrames(2);
            Unit hero = scene.level.Wukong;
            Assert.True(UICamera.Tap(scene.ui.heroIconBtn.gameObject));

            Vector3 ground = new Vector3(-2f, 0f, -1f);
            Vector2 screen = IsoUtility.Vec3DToScreen(ground);
            Input.GiveTouch(screen, TouchPhase.Began);
            EngineLoop.Frame();
            Input.GiveTouch(screen, TouchPhase.Ended);
            GameRun.RunFramesUntil(() => (hero.Position - ground).magnitude < 0.3f);
            Assert.Same(hero, UnitCommander.Selection);
        }

        // A tower base offers to build the allies the player chose (the new player's two, not the third): the one
        // picked with a touch is built on it for its price in orbs.
        [Fact]
        public void ATowerBaseBuildsTheChosenAllies()
        {
            BattleTests.EnterLevelOne();
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, false);
            BattleTests.StartingUnit(scene.level, InitUnitInfo.InitUnitType.Common, LevelManager.normalTowerID, BattleTests.TowerSpot);
            Object.FindObjectOfType<UnitCommander>().pickLayers = 1;
            EngineLoop.RunFrames(2);

            Vector2 screen = IsoUtility.Vec3DToScreen(BattleTests.TowerSpot);
            Input.GiveTouch(screen, TouchPhase.Began);
            EngineLoop.Frame();
            Input.GiveTouch(screen, TouchPhase.Ended);
            EngineLoop.RunFrames(2);
            Assert.Equal(LevelManager.normalTowerID, UnitCommander.Selection.TypeID);
            Assert.True(scene.ui.towerSkillBtns[0].gameObject.activeSelf && scene.ui.towerSkillBtns[1].gameObject.activeSelf);
            Assert.False(scene.ui.towerSkillBtns[2].gameObject.activeSelf);

            // A button on cooldown takes no tap until the cooldown has run out, its cover shrinking meanwhile.
            SkillButtonController build = scene.ui.towerSkillBtns[1];
            UISprite cover = (UISprite)GameRun.Field(build, "sprite_CDCover");
            build.SetupBtn(((UISprite)GameRun.Field(build, "sprite_Icon")).spriteName, 12f, 1f, 2f);
            Assert.Equal(0.5f, cover.fillAmount, 3);
            Assert.False(UICamera.Tap(build.gameObject));
            EngineLoop.RunFrames(31);
            Assert.Equal(0f, cover.fillAmount);

            float orbs = scene.game.Gold;
            Assert.True(UICamera.Tap(build.gameObject));
            EngineLoop.RunFrames(2);
            Unit tower = UnitManager.GetUnitByTypeID(23500);
            Assert.NotNull(tower);
            Assert.True((tower.Position - BattleTests.TowerSpot).magnitude < 0.01f);
            Assert.Equal(orbs - 12, scene.game.Gold);
        }
    }
}
