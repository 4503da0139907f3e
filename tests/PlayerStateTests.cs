/*
 * Checks player state that several screens share: achievement progress fed by TempleData resource
 * changes and AchievementManager events, the achievement panel's claim, the ally-tower slots read
 * from PlayerPrefs, the world map's hero choices and chest count across a scene load, and
 * NetPlayer's heroes. Conditions turns alternating type and value arguments into condition lists
 * for the events, and Achievement reads the live entry from AchievementTable.achievementList by
 * id. Reading the table again with LoadTable after a change checks that the change was saved, not
 * only held in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The player's state that the screens share: achievements, the world map's choices, chests and ally towers,
    // reached through the screens and scripts that call them.
    public class PlayerStateTests
    {
        /// <summary>
        /// The arguments alternate a condition type and its string value and are stepped through
        /// two at a time: (ID, "20100", Level, "4") gives two conditions.
        /// </summary>
        static List<AchievementCondition> Conditions(params object[] typeAndValue)
        {
            List<AchievementCondition> conditions = new List<AchievementCondition>();
            for (int i = 0; i < typeAndValue.Length; i += 2)
                conditions.Add(new AchievementCondition((AchievementConditionType)typeAndValue[i], (string)typeAndValue[i + 1]));
            return conditions;
        }

        /// <summary>
        /// Looked up on each call rather than kept, so after LoadTable it returns the entry read
        /// anew.
        /// </summary>
        static AchievementData Achievement(int id)
        {
            return AchievementTable.achievementList.Find(a => a.id == id);
        }

        [Fact]
        public void CoinsGotCountTowardsTheAchievementWhichIsThenClaimedOnThePanel()
        {
            GameRun.NewPlayer();

            // Coins added count towards achievement 2 but not 3: 600 leaves it incomplete, and 600
            // more (1200 in all) completes it.
            TempleData.Instance.AddResource(StoreType.Coin, 600);
            Assert.Equal(600f, Achievement(2).currentValue);
            Assert.False(Achievement(2).isCompleted);
            Assert.Equal(0f, Achievement(3).currentValue);
            TempleData.Instance.AddResource(StoreType.Coin, 600);
            Assert.True(Achievement(2).isCompleted);

            // The panel is built inactive and shown only after its component and the template's
            // item component are added, so it starts with both in place; two frames let it fill
            // its items.
            GameObject root = new GameObject("AchievementUI");
            root.SetActive(false);
            AchievementUI_Main panel = GameRun.AddTo<AchievementUI_Main>(root);
            GameRun.AddTo<AchievementUI_Item>((GameObject)GameRun.Field(panel, "gobj_ItemTemplate"));
            root.SetActive(true);
            EngineLoop.RunFrames(2);

            AchievementUI_Item item = Array.Find(root.GetComponentsInChildren<AchievementUI_Item>(), i => i.achievementData == Achievement(2));
            Assert.True(((GameObject)GameRun.Field(item, "gobj_Completed")).activeSelf);
            int gems = TempleData.Instance.GetGems();
            // Claiming the completed achievement pays its 10 gems and marks it received.
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(item, "gobj_BtnReward")));

            Assert.Equal(gems + 10, TempleData.Instance.GetGems());
            Assert.True(Achievement(2).isReceived);
            // Looked up again after the claim; the item now shows the received mark.
            item = Array.Find(root.GetComponentsInChildren<AchievementUI_Item>(), i => i.achievementData == Achievement(2));
            Assert.True(((GameObject)GameRun.Field(item, "gobj_Received")).activeSelf);

            // The claim is kept: the table read again finds it received.
            new AchievementTable().LoadTable();
            Assert.True(Achievement(2).isReceived);
            Assert.False(Achievement(1).isReceived);
        }

        [Fact]
        public void AnEventCountsOnlyWhenEveryLayerOfConditionsIsMet()
        {
            GameRun.NewPlayer();

            // Achievement 5: either of the first two allies upgraded to level 5 or more; 4: any unit to level 5.
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100", AchievementConditionType.Level, "4"), true);
            // Level 4 is under the level 5 needed, so achievement 4 isn't completed yet; unit
            // 30000 at level 9 then completes it.
            Assert.False(Achievement(4).isCompleted);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "30000", AchievementConditionType.Level, "9"), true);
            Assert.True(Achievement(4).isCompleted);
            // Neither of these two events counts for 5: the first is for equipment, not a unit,
            // and the second lacks a level condition, so one layer is unmet each time.
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Equipment, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100", AchievementConditionType.Level, "9"), true);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100"), true);
            Assert.Equal(0f, Achievement(5).currentValue);

            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "23500", AchievementConditionType.Level, "7"), true);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Upgrade, 1, Conditions(AchievementConditionType.ID, "20100", AchievementConditionType.Level, "5"), true);
            // Ally 23500 at level 7 and 20100 at level 5 each meet both layers and add 1, so
            // achievement 5 reaches 2 and is completed.
            Assert.Equal(2f, Achievement(5).currentValue);
            Assert.True(Achievement(5).isCompleted);
        }

        [Fact]
        public void ACompletedAchievementStopsCountingAndKeepsItsProgressOverAMissionStart()
        {
            GameRun.NewPlayer();
            List<AchievementCondition> enemyKilled = Conditions(AchievementConditionType.Camp, "Enemy");
            List<AchievementCondition> orbs = Conditions(AchievementConditionType.SubType, "Orb");

            // Monsters killed count for good (1); orbs got count within a level (3).
            for (int i = 0; i < 4; i++)
                AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Unit, AchievementActionType.Death, 1, enemyKilled);
            // The mission-start reset clears the orb count (3) but keeps the kill count (1) at 4.
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Item, AchievementActionType.Get, 300, orbs);
            AchievementManager.Instance.ResetData(AchievementResetTime.MissionStart);
            Assert.Equal(4f, Achievement(1).currentValue);
            Assert.Equal(0f, Achievement(3).currentValue);

            // 600 orbs complete achievement 3; the 10 after that aren't added and the reset no
            // longer clears it, so it stays at 600.
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Item, AchievementActionType.Get, 600, orbs);
            AchievementManager.Instance.SubmitAchievementAddEvent(AchievementObjectType.Item, AchievementActionType.Get, 10, orbs);
            AchievementManager.Instance.ResetData(AchievementResetTime.MissionStart);
            Assert.True(Achievement(3).isCompleted);
            Assert.Equal(600f, Achievement(3).currentValue);

            // The progress is what the table finds when it is read again.
            new AchievementTable().LoadTable();
            Assert.True(Achievement(3).isCompleted);
            Assert.Equal(600f, Achievement(3).currentValue);
            Assert.Equal(4f, Achievement(1).currentValue);
        }

        [Fact]
        public void TheAllyTowersTakenIntoALevelAreTheSlotsSaved()
        {
            GameRun.NewPlayer();
            // The ally selection saves a tower id for each slot, 0 when the slot is empty.
            PlayerPrefs.SetInt("allytower0", 20100);
            PlayerPrefs.SetInt("allytower1", 0);
            PlayerPrefs.SetInt("allytower2", 23500);
            PlayerPrefs.SetInt("allytower3", 23600);
            // Without the bought-slot flag only the first three slots are read, so slot 3's 23600
            // is left out and the empty slot stays 0.
            WorldMapController.LoadTowerConfig();
            Assert.Equal(new[] { 20100, 0, 23500 }, AllyTowerConfiger.AllyTowers.ToArray());

            // The bought fourth slot goes in too; loading again replaces the list.
            PlayerPrefs.SetInt(Const.NewAllyTowerSlot, 1);
            WorldMapController.LoadTowerConfig();
            Assert.Equal(new[] { 20100, 0, 23500, 23600 }, AllyTowerConfiger.AllyTowers.ToArray());
        }

        [Fact]
        public void TheHeroesChosenOnTheMapGoIntoTheLevelWhileItsChestsStartFromNone()
        {
            // The Monkey King is chosen from the start; a second hero is chosen here and two
            // chests made at one spot count 2.
            GameRun.Boot();
            Assert.True(WorldMapManager.Instance.IsWuKongSelect);
            WorldMapManager.Instance.IsZhuSelect = true;
            GameObject chestMonster = new GameObject("ChestMonster");
            chestMonster.transform.position = new Vector3(1, 0, 2);
            ChestController.Instance.CreateChest(chestMonster.transform);
            ChestController.Instance.CreateChest(chestMonster.transform);
            Assert.Equal(2, ChestController.Instance.chestNum);

            // Across a scene load the hero choices stay while the chest count starts again from 0.
            GameRun.LoadScene("TableMD5ErrorScene");
            Assert.True(WorldMapManager.Instance.IsWuKongSelect);
            Assert.True(WorldMapManager.Instance.IsZhuSelect);
            Assert.False(WorldMapManager.Instance.IsShaSelect);
            Assert.Equal(0, ChestController.Instance.chestNum);
        }

        [Fact]
        public void TheCardPlayersHeroesAreTheirTowersAndOfferTheNextLevelsTheyMayLearn()
        {
            GameRun.Boot();
            // The nickname is set before NetPlayer.Instance is taken; after one frame it is the
            // player's UUID, with one gem entry of 1 and defence cards 0 to 9.
            PlayerPrefs.SetString("playerNickName", "wukong");

            NetPlayer player = NetPlayer.Instance;
            EngineLoop.Frame();
            Assert.Equal("wukong", player.GetPlayerUUID());
            Assert.Equal(1, Assert.Single(player.GetPlayerBaseInfo().gems).Value);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, player.GetPlayerCardsInfo().defenceCards.ToArray());

            // The shipped towers: the Monkey King at level 1 with nothing learned, offered the table's level-1 gorilla.
            HeroLevelProperty monkeyKing = player.GetMonkeyKingProperty();
            Assert.Equal(1, monkeyKing.heroLevel);
            Assert.Empty(monkeyKing.abilityAndLevelList);
            Assert.Empty(monkeyKing.equipedIDlist);
            AbilityAndLevel gorilla = Assert.Single(player.GetMKCanLearnAbility());
            Assert.Equal(HeroAbilityEnum.Gorilla, gorilla.heroAbility);
            Assert.Equal(1, gorilla.abilityLevel);
        }
    }
}
