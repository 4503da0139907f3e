/*
 * Drives the world map flow through taps. WonLevel seeds the save database with signed level rows,
 * and WorldMap builds a minimal map scene in code. Each test then moves through the level buttons,
 * the entry panel, the ally selection screen or the section lock. Along the way it checks static
 * state such as WorldMapController.selectLevelConfig, InitLevelInfo.levelModel and
 * LevelConfigTable.hasUnlockedSection, plus PlayerPrefs, TempleData resources and the database.
 * Save writes go in the callback given to GameRun.NewPlayer, and the map is built only afterwards,
 * so it reads the seeded save. Field reads fields by reflection, so a renamed field fails at run
 * time, not at compile time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The world map: a level picked on the map, its entry panel, the mode and the allies chosen, and the level
    // started through the loading view with the energy it costs.
    public class WorldMapTests
    {
        // A level won in its first mode with three stars, signed as the game signs its rows.
        internal static void WonLevel(int levelID)
        {
            DbAccess save = DataBaseManager.instance.OpenAndReturnDB();
            // The row is stored for NormalMode0 with 3 stars, score 900 and shareState 0, with no
            // sig yet.
            save.ExecuteQuery("INSERT INTO playerLevelTable (levelID, levelModel, star, score, shareState) VALUES (@p0, @p1, @p2, @p3, @p4)", levelID, (int)LevelModelType.NormalMode0, 3, 900, 0);
            // The sig is computed from the row as read back, together with the device UUID. It
            // must therefore come after the insert and is written in a separate update.
            string sig = UserDataUpdater.instance.CalcSigString(save.ExecuteQuery("SELECT * FROM playerLevelTable WHERE levelID = @p0", levelID), UUID.getUUID());
            save.ExecuteQuery("UPDATE playerLevelTable SET sig = @p0 WHERE levelID = @p1", sig, levelID);
            // The database is opened and closed within each call, so WonLevel can be called
            // several times in a row, as the section test does.
            DataBaseManager.instance.CloseDB();
        }

        // The world map scene as it is laid out: its UI camera, a button for each level of the table, the forest gate
        // (gate 0), and its script.
        internal static WorldMapController WorldMap()
        {
            // The root stays inactive while it is filled. Unity holds back the components' Awake
            // and OnEnable until SetActive(true), so the controller starts only once every button,
            // the gate and the section view are in place.
            GameObject camera = new GameObject("Camera", typeof(Camera), typeof(UICamera));
            GameObject root = new GameObject("WorldMap");
            root.SetActive(false);
            root.transform.parent = camera.transform;
            WorldMapController map = root.AddComponent<WorldMapController>();
            // Five level buttons with IDs 0 to 4, each with a BoxCollider so a tap can hit it. The
            // tests index map.levelsDic by these same IDs.
            for (int levelID = 0; levelID < 5; levelID++)
            {
                GameObject button = new GameObject("Level" + levelID, typeof(BoxCollider));
                button.transform.parent = root.transform;
                button.AddComponent<LevelButtonView>().levelID = levelID;
            }
            GameObject gate = new GameObject("Gate0", typeof(BoxCollider));
            gate.transform.parent = root.transform;
            gate.AddComponent<WorldGateScript>().gateID = 0;
            // One section lock view is created, then parented under the root so it also waits for
            // activation.
            map.sectionLockViews = new SectionLockView[] { new GameObject("Section0").AddComponent<SectionLockView>() };
            map.sectionLockViews[0].transform.parent = root.transform;
            GameRun.FillParts(root);
            root.SetActive(true);
            // The frame lets the controller's start-up run before the map is returned.
            EngineLoop.Frame();
            return map;
        }

        static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        static object Field(object script, string name)
        {
            // Instance fields, public or not, are searched. A missing name makes GetField return
            // null and GetValue throw. A private field declared in a base class is not returned
            // for the derived type.
            return script.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(script);
        }

        [Fact]
        public void ALevelPickedOnTheMapStartsWithTheModeAndAlliesChosenForOneEnergy()
        {
            // Only level 0 is won, so level 1 is the next level and level 2 stays locked.
            GameRun.NewPlayer(() => WonLevel(0));
            WorldMapController map = WorldMap();

            // Level 1, the next, is marked; level 2 is still locked: its button takes no touch. The section isn't
            // reached: its lock shows, with no unlock.
            Assert.True(map.levelsDic[1].chaGo.activeSelf);
            Assert.False(map.levelsDic[0].chaGo.activeSelf);
            Assert.False(UICamera.Tap(map.levelsDic[2].gameObject));
            Assert.Null(Find<LevelEntryPanelController>());
            Assert.True(map.sectionLockViews[0].lockNodeGO.activeSelf);
            Assert.False(map.sectionLockViews[0].unlockButton.gameObject.activeSelf);

            // Tapping level 1 opens the entry panel. This sets the selected config to level 1 and
            // selectLevel to "Level1", with a coin reward text of "20-40".
            Assert.True(UICamera.Tap(map.levelsDic[1].gameObject));
            LevelEntryPanelController panel = Find<LevelEntryPanelController>();
            Assert.Equal(1, WorldMapController.selectLevelConfig.levelID);
            Assert.Equal("Level1", LevelEntryPanelController.selectLevel);
            Assert.Equal("20-40", panel.rewardCoinNumLabel.text);
            Assert.True(panel.normalModeCommonParts[1].lockNode.activeSelf);
            Assert.True(panel.nextButton.activeSelf);
            // A frame passes before next is tapped.
            EngineLoop.Frame();

            Assert.True(UICamera.Tap(panel.nextButton));
            EngineLoop.Frame();
            AllySelect_MainCtrl allies = Find<AllySelect_MainCtrl>();
            Assert.NotNull(allies);
            Assert.Equal(LevelModelType.NormalMode0, InitLevelInfo.levelModel);
            // The three selection flags on WorldMapManager must all be set on entering ally
            // selection.
            Assert.True(WorldMapManager.Instance.IsWuKongSelect && WorldMapManager.Instance.IsZhuSelect && WorldMapManager.Instance.IsShaSelect);

            // The new player's two allies are in the first two slots; the second is taken out (selected, then
            // clicked again: its card flies back down).
            AllySelect_AllySlotsMgr slots = (AllySelect_AllySlotsMgr)Field(allies, "csSlotsMgr");
            Assert.Equal(20100, slots.GetAllyInSlot(0).towerID);
            Assert.Equal(23500, slots.GetAllyInSlot(1).towerID);
            // Only cards that hold an ally and sit directly under "gridCards" are counted. The
            // expected order is 20100, then 23500.
            AllySelect_AllyCard[] cards = Array.FindAll(allies.GetComponentsInChildren<AllySelect_AllyCard>(), c => c.allyTower != null && c.transform.parent.name == "gridCards");
            Assert.Equal(new[] { 20100, 23500 }, Array.ConvertAll(cards, c => c.towerID));
            AllySelect_AllyCard second = Array.Find(cards, c => c.towerID == 23500);
            // The first tap only selects the card. The second removes it: the flight starts and
            // slot 1 is empty at once, while the saved slot and inUse change only when the flight
            // ends.
            Assert.True(UICamera.Tap(second.gameObject));
            Assert.True(second.allyTower.selected);
            Assert.True(UICamera.Tap(second.gameObject));
            AllySelect_CardFly fly = (AllySelect_CardFly)Field(allies, "csCardFly");
            Assert.True(fly.isFlying);
            Assert.Null(slots.GetAllyInSlot(1));
            GameRun.RunFramesUntil(() => !fly.isFlying);
            Assert.Equal(0, PlayerPrefs.GetInt("allytower1"));
            Assert.False(second.allyTower.inUse);
            // Clicked again, it flies back up into the free slot, which plays its effect; the slot is saved on landing.
            Assert.True(UICamera.Tap(second.gameObject));
            GameRun.RunFramesUntil(() => !fly.isFlying);
            Assert.Equal(23500, PlayerPrefs.GetInt("allytower1"));
            Assert.Equal(23500, slots.GetAllyInSlot(1).towerID);
            Assert.True(((GameObject)Field(slots.GetComponentsInChildren<AllySelect_AllySlotCtrl>()[1], "gobj_UseAllyEffect")).GetComponent<ParticleSystem>().isPlaying);
            // A slot clicked sends its ally back down.
            Assert.True(UICamera.Tap((GameObject)Field(slots.GetComponentsInChildren<AllySelect_AllySlotCtrl>()[1], "gobj_ClickTrigger")));
            GameRun.RunFramesUntil(() => !fly.isFlying);
            Assert.Equal(0, PlayerPrefs.GetInt("allytower1"));

            // Play tapped twice before the level loads spends the energy once.
            Assert.True(UICamera.Tap((GameObject)Field(allies, "gobj_Button_Play")));
            UICamera.Tap((GameObject)Field(allies, "gobj_Button_Play"));
            Assert.Equal(29, EnergyManager.Instance.GetEnergyOwn());
            // Slot 1 was emptied above and no third ally was placed, so the chosen list reads
            // 20100, 0, 0.
            Assert.Equal(new[] { 20100, 0, 0 }, AllyTowerConfiger.AllyTowers.ToArray());
            GameRun.RunFramesUntil(() => Find<LoadingView>() != null);
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Level1");

            // The energy spent is in the save.
            DataBaseManager.instance.OpenDB();
            // The energy table is reloaded from the database so the value checked is the saved
            // one, not the one in memory.
            DataBaseManager.instance.LoadEnergyData();
            DataBaseManager.instance.CloseDB();
            EnergyTable energy = (EnergyTable)Configurations.Instance.GetTabelByTabelType(ConfigType.EnergyTable);
            Assert.Equal(29, energy.GetEnergyByID(EnergyManager.id).own);
        }

        [Fact]
        public void TheFourthAllySlotIsBoughtWithGemsThroughTheGemConfirmOrShowsTheNotEnoughPopup()
        {
            GameRun.NewPlayer(() => WonLevel(0));
            Assert.True(UICamera.Tap(WorldMap().levelsDic[1].gameObject));
            Assert.True(UICamera.Tap(Find<LevelEntryPanelController>().nextButton));
            EngineLoop.Frame();
            AllySelect_MainCtrl allies = Find<AllySelect_MainCtrl>();
            AllySelect_SlotUnlock unlock = (AllySelect_SlotUnlock)Field(allies, "csSlotUnlock");
            GameObject button = (GameObject)Field(unlock, "gobj_Button_Unlock");
            // The fourth slot costs 120 gems.
            Assert.Equal("120", ((UILabel)Field(unlock, "label_Cost")).text);

            // The new player's 20 gems are too few: the not-enough popup, nothing taken; its Cancel closes it.
            Assert.True(UICamera.Tap(button));
            PopupNotEnoughDialog popup = Find<PopupNotEnoughDialog>();
            Assert.Equal(TextLocalization.GetText("UI_Genaric_Desc_Need_More_Gem_String"), ((UILabel)Field(popup, "label_Content")).text);
            // A frame passes before the popup's Cancel is tapped. The gem count afterwards shows
            // nothing was taken.
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)Field(popup, "gobj_ButtonCancel")));
            EngineLoop.Frame();
            Assert.Equal(20, TempleData.Instance.GetGems());

            // 20 plus 100 gives exactly the 120 cost, so after confirming the gems are 0.
            TempleData.Instance.AddResource(StoreType.Gem, 100);
            Assert.True(UICamera.Tap(button));
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)Field(Find<Popup_UseGemConfirmDlg>(), "gobj_BtnOK")));
            Assert.Equal(0, TempleData.Instance.GetGems());
            // After the purchase there are four slots, the unlock part hides, and
            // Const.NewAllyTowerSlot is saved as 1.
            Assert.Equal(4, allies.slotsNum);
            Assert.False(unlock.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt(Const.NewAllyTowerSlot));
        }

        static SectionUnLockDialogController SectionUnlockDialog(WorldMapController map)
        {
            // If the unlock button doesn't open the dialog, the Find returns null to the caller.
            Assert.True(UICamera.Tap(map.sectionLockViews[0].unlockButton.gameObject));
            EngineLoop.Frame();
            return Find<SectionUnLockDialogController>();
        }

        static string SavedSections()
        {
            DataBaseManager.instance.OpenDB();
            // SelectTaskTable(1) gives the saved sections string. The tests expect "1" once the
            // first section is opened.
            string sections = DataBaseManager.instance.SelectTaskTable(1);
            DataBaseManager.instance.CloseDB();
            return sections;
        }

        [Fact]
        public void ASectionReachedIsOpenedWithItsKeysFromTheUnlockDialog()
        {
            GameRun.NewPlayer(() =>
            {
                // Levels 0 to 2 are won, and two of the key potion are saved.
                for (int levelID = 0; levelID < 3; levelID++) WonLevel(levelID);
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.SavePotionData(SectionUnLockDialogController.keyPotionId, 2);
                DataBaseManager.instance.CloseDB();
            });
            WorldMapController map = WorldMap();
            // The section's first level waits for the keys: all are held.
            Assert.False(map.levelsDic[3].GetComponent<BoxCollider>().enabled);
            Assert.Equal(1f, map.sectionLockViews[0].progressSlider.value);
            SectionUnLockDialogController dialog = SectionUnlockDialog(map);
            Assert.Equal(TextLocalization.GetText("UI_Enough_Material_String", 2, 2), dialog.progressLabel.text);
            // With enough keys the gem unlock button is hidden.
            Assert.False(dialog.unlockByGemsButton.gameObject.activeSelf);

            Assert.True(UICamera.Tap(dialog.unlockButton.gameObject));
            EngineLoop.Frame();
            // Opening the section sets hasUnlockedSection to 1, saves "1", hides the lock view and
            // closes the dialog.
            Assert.Equal(1, LevelConfigTable.hasUnlockedSection);
            Assert.Equal("1", SavedSections());
            Assert.False(map.sectionLockViews[0].gameObject.activeSelf);
            Assert.Null(Find<SectionUnLockDialogController>());
        }

        [Fact]
        public void TheTutorialsSectionIsOpenedWithGemsForItsKeyOrShowsTheNotEnoughPopup()
        {
            GameRun.NewPlayer(() => WonLevel(0));
            // Setting this tutorial flag to 1 leads the dialog to offer only the gem unlock,
            // priced at 10.
            PlayerPrefs.SetInt("Tutorial_Play_1stMap_Win", 1);
            WorldMapController map = WorldMap();
            SectionUnLockDialogController dialog = SectionUnlockDialog(map);
            Assert.False(dialog.unlockButton.gameObject.activeSelf);
            Assert.Equal("10", dialog.unlockByGemsButtonCostLabel.text);

            // With 5 gems: the not-enough popup, the section still locked; its Cancel goes back to the dialog.
            TempleData.Instance.CostResource(StoreType.Gem, 15);
            Assert.True(UICamera.Tap(dialog.unlockByGemsButton.gameObject));
            PopupNotEnoughDialog popup = Find<PopupNotEnoughDialog>();
            Assert.NotNull(popup);
            Assert.Equal(0, LevelConfigTable.hasUnlockedSection);
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)Field(popup, "gobj_ButtonCancel")));
            EngineLoop.Frame();

            // 5 plus 5 gives exactly the cost, so the unlock leaves 0 gems and moves the tutorial
            // flag to 2.
            TempleData.Instance.AddResource(StoreType.Gem, 5);
            Assert.True(UICamera.Tap(dialog.unlockByGemsButton.gameObject));
            EngineLoop.Frame();
            Assert.Equal(0, TempleData.Instance.GetGems());
            Assert.Equal("1", SavedSections());
            Assert.False(map.sectionLockViews[0].gameObject.activeSelf);
            Assert.Equal(2, PlayerPrefs.GetInt("Tutorial_Play_1stMap_Win"));
        }
    }
}
