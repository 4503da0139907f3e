/*
 * Loads single text tables into fresh table instances and checks lookups against known rows,
 * including what an unknown id returns: null, zero, an empty list or a default scale. Some tests
 * also check side effects: the static per-section arrays and the unlocked-level list that level
 * config uses, an error log and a switch to TableMD5ErrorScene when a checked table fails its sum,
 * and no switch for the temple tables.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Public;
using Template;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The text tables under Resources/Tables/TextTable, loaded through the game's table classes as
    // PreLoader loads them (a new table, then LoadTable).
    public class TablesTests
    {
        [Fact]
        public void LevelConfigGivesEachLevelAndTheSectionsItOpens()
        {
            GameRun.Boot();
            LevelConfigTable table = new LevelConfigTable();
            table.LoadTable();

            LevelConfig level = table.GetLevelConfigByLevelID(1);
            Assert.Equal("Level1", level.sceneName);
            Assert.Equal(new int[] { 30200, 30100 }, level.monstersID);
            Assert.Equal(1, level.bossCount);
            // The per-mode arrays are indexed by the LevelModelType value cast to int.
            Assert.Equal(12, level.preOrbs[(int)LevelModelType.NormalMode0]);
            Assert.Equal("20-40", level.rewardCoinRanges[(int)LevelModelType.NormalMode0]);
            // This array is offset by two from the mode index, so the mode cast to int, minus two,
            // selects the entry.
            Assert.Equal(23600, level.normalModeCanGainAllyID[(int)LevelModelType.NormalMode2 - 2]);
            Assert.Equal(1f, level.mapTextureUVRect.width);
            // An id with no row gives null, not an exception.
            Assert.Null(table.GetLevelConfigByLevelID(99));

            // These statics are read after LoadTable, which fills them, so they belong to no
            // single table instance.
            Assert.Equal(new int[] { 3, 4 }, LevelConfigTable.startLevelsInEachSection);
            Assert.Equal(new int[] { 2, 4 }, LevelConfigTable.needKeyInEachSection);
        }

        [Fact]
        public void KeysOfALevelCountOnlyNormalModesWonWithStars()
        {
            GameRun.Boot();
            LevelConfigTable table = new LevelConfigTable();
            table.LoadTable();
            LevelConfig level = table.GetLevelConfigByLevelID(2);
            // Saved results for level 2: NormalMode0 with 3 stars, NormalMode1 with 0 and HeroMode
            // with 5. The expected key count of 1 comes from NormalMode0 alone, because a starless
            // normal mode and the hero mode add nothing.
            level.levelDataDic[LevelModelType.NormalMode0] = new PlayerLevelData(2, LevelModelType.NormalMode0, 3, 900, 0);
            level.levelDataDic[LevelModelType.NormalMode1] = new PlayerLevelData(2, LevelModelType.NormalMode1, 0, 100, 0);
            level.levelDataDic[LevelModelType.HeroMode] = new PlayerLevelData(2, LevelModelType.HeroMode, 5, 500, 0);

            Assert.Equal(1, table.GetKeyQuantityByLevelID(2));
            // Level 3 has no saved results here, and the unknown id 99 also gives 0 instead of
            // failing.
            Assert.Equal(0, table.GetKeyQuantityByLevelID(3));
            Assert.Equal(0, table.GetKeyQuantityByLevelID(99));
        }

        [Fact]
        public void NewestOpenedLevelIsTheHighestWhateverTheOrder()
        {
            GameRun.Boot();
            LevelConfigTable table = new LevelConfigTable();
            try
            {
                // unlockLevelsList is static and shared by every LevelConfigTable, so it is
                // cleared both here and in finally to leave other tests unaffected.
                LevelConfigTable.unlockLevelsList.Clear();
                Assert.Equal(0, table.maxUnlockMapLevel);

                // Added out of order as 0, 2 and 1: maxUnlockMapLevel gives the largest, 2, not
                // the last one added.
                LevelConfigTable.unlockLevelsList.AddRange(new int[] { 0, 2, 1 });
                Assert.Equal(2, table.maxUnlockMapLevel);
            }
            finally
            {
                LevelConfigTable.unlockLevelsList.Clear();
            }
        }

        [Fact]
        public void LevelStrengthIsLookedUpByLevelAndDifficulty()
        {
            GameRun.Boot();
            LevelStrengthTable table = new LevelStrengthTable();
            table.LoadTable();

            // Looked up by level 2 at difficulty 4.
            LevelStrengthData allyMode = table.GetMonsterStreng(2, 4);
            Assert.Equal(7, allyMode.monsterLevel);
            Assert.Equal(2, allyMode.monsterStar);
            Assert.Equal(120, allyMode.bombStrength);

            // An unknown difficulty returns null and logs exactly one error, counted as a change
            // in LoggedErrors.
            int errors = EngineLoop.LoggedErrors;
            Assert.Null(table.GetMonsterStreng(2, 9));
            Assert.Equal(errors + 1, EngineLoop.LoggedErrors);
        }

        [Fact]
        public void CommentAndHeaderAreSkippedAndABootTableThatDoesntMatchItsSumSendsTheGameToTheTableErrorScene()
        {
            GameRun.Boot();
            SymbolsTable table = new SymbolsTable();
            int errors = EngineLoop.LoggedErrors;

            table.LoadTable();

            // The rows are still loaded and readable even though the table fails its sum check.
            Assert.Equal("icon_hp", table.GetSymbolsBySID(1).IconName);
            Assert.Equal("icon_regen", table.GetSymbolsBySID(9).IconName);
            // The one error logged is the sum's: the comment and the header are no rows.
            Assert.Equal(errors + 1, EngineLoop.LoggedErrors);
            // The scene switch is checked only after a frame has run.
            EngineLoop.Frame();
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
        }

        [Fact]
        public void TempleTablesAreNotChecked()
        {
            GameRun.Boot();
            TempleItemTable items = new TempleItemTable();
            items.LoadTable();
            new TempleEnterTable().LoadTable();
            // A frame runs so that any queued scene change would show; the empty loaded level name
            // shows that none happened.
            EngineLoop.Frame();

            Assert.Equal("", Application.loadedLevelName);
            // Entrance 1's items come back in file order; entrance 3 has none and gives an empty
            // list, not null.
            List<TempleItemTemplate> temple = items.GetItemsByEnter(1);
            Assert.Equal(new[] { "NewHeroContentPanel", "BombStorePanel", "PrayContantPanel" }, temple.ConvertAll(i => i.ProfabName));
            Assert.Empty(items.GetItemsByEnter(3));
        }

        [Fact]
        public void ModelsWithoutAScaleKeepTheirSize()
        {
            GameRun.Boot();
            ModelScaleTable table = new ModelScaleTable();
            table.LoadTable();

            Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), table.GetModelScaleByTableID(23500));
            // An id missing from the table gives Vector3.one, so such models keep their size.
            Assert.Equal(Vector3.one, table.GetModelScaleByTableID(99999));
        }

        [Fact]
        public void DrawKeyPriceAndCooperatorLinksComeFromTheirTables()
        {
            GameRun.Boot();
            DrawKeyTable keys = new DrawKeyTable();
            keys.LoadTable();
            CoopTable coop = new CoopTable();
            coop.LoadTable();

            DrawKey gold = keys.GetDrawKeyByID(2002);
            Assert.Equal("Gem", gold.costType);
            Assert.Equal(20, gold.costNum);
            // Unknown ids give null from both tables; cooperator ids are looked up as strings.
            Assert.Null(keys.GetDrawKeyByID(1));
            Assert.Equal("UI_Option_Privacy_URL_3", coop.GetCoopDic("3").privacy_URL);
            Assert.Null(coop.GetCoopDic("9"));
        }

        [Fact]
        public void LuckyDrawCostsAndTheTenDrawsSureRewardComeFromTheDrawTables()
        {
            GameRun.Boot();
            LuckyDrawCostTable costs = new LuckyDrawCostTable();
            costs.LoadTable();
            LuckyDrawTable draws = new LuckyDrawTable();
            draws.LoadTable();

            // A cost row is matched on both ids: 20012 paired with 2001 exists, but paired with
            // 2002 there is no row.
            LuckyDrawCost ten = costs.GetCostInfo(2001, 20012);
            Assert.Equal(10, ten.costNum);
            Assert.Equal(10, ten.rewardNum);
            Assert.Null(costs.GetCostInfo(2002, 20012));

            // GetFixedID gives the row id of draw 2001's sure reward, which is then read like any
            // other draw row.
            int sure = draws.GetFixedID(2001);
            Assert.Equal("Ally", draws.GetLuckyDrawInfo(sure).itemType);
            Assert.Equal(23600, draws.GetLuckyDrawInfo(sure).itemID);
        }

        [Fact]
        public void DailyRewardsAndStoreItemsLoadInFileOrder()
        {
            GameRun.Boot();
            DailyRewardTable daily = new DailyRewardTable();
            daily.LoadTable();
            StoreItemListTable store = new StoreItemListTable();
            store.LoadTable();

            // Rows keep file order, so index 4 is the fifth reward in the file.
            List<DailyReward> rewards = daily.GetAllDailyRewards();
            Assert.Equal(7, rewards.Count);
            Assert.Equal(DailyRewardType.AllyCard, rewards[4].type);
            Assert.Equal(23500, rewards[4].itemID);

            // Tab 3 holds two store items; the first carries the first-purchase bonus.
            List<StoreItem> gems = store.GetTabItems(3);
            Assert.Equal(2, gems.Count);
            Assert.Equal("gems_50", gems[0].IAPID);
            Assert.True(gems[0].isFirstIAPBonus);
        }
    }
}
