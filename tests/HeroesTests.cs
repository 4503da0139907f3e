/*
 * These tests drive the hero screen with taps and engine frames, then check the results in
 * TempleData, TrainingManager and the save database. Each test starts from a fresh player.
 * PlayerWithPigsy has to run before HeroScreen so that the extra hero row is already in the save
 * when the screen reads it. TrainFirstSkill is shared by the training tests: it checks the
 * 100-coin price and leaves the training running for the test to finish, block or carry over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The temple's hero screen (entrance 1's first item, NewHeroContentPanel): the heroes the player has, an ability
    // trained for one with coins and finished at once with gems or when its time is up.
    public class HeroesTests
    {
        // A player who has also unlocked Pigsy (hero 2) in an earlier session: his row in the save, signed as the game
        // signs its rows.
        static void PlayerWithPigsy()
        {
            // The row is added inside NewPlayer's callback, so it belongs to the new player's save
            // before any screen is opened.
            GameRun.NewPlayer(() =>
            {
                DbAccess save = DataBaseManager.instance.OpenAndReturnDB();
                save.ExecuteQuery("INSERT INTO playerHeroTable (heroID, level) VALUES (@p0, @p1)", 2, 1);
                // The signature is computed from the row as it was just inserted, using the
                // device's UUID. That is why the insert comes first and the sig update comes last.
                string sig = UserDataUpdater.instance.CalcSigString(save.ExecuteQuery("SELECT * FROM playerHeroTable WHERE heroID = @p0", 2), UUID.getUUID());
                save.ExecuteQuery("UPDATE playerHeroTable SET sig = @p0 WHERE heroID = @p1", sig, 2);
                DataBaseManager.instance.CloseDB();
            });
        }

        // The temple's heroes entrance tapped on the map: the hero screen comes up with the first hero chosen.
        static NewHeroViewController HeroScreen()
        {
            NewHeroViewController screen = GameRun.EnterTemple(1).contentParent.GetComponentInChildren<NewHeroViewController>();
            // One frame runs before the screen is returned, so its list and its chosen hero are in
            // place when the tests read them.
            EngineLoop.Frame();
            return screen;
        }

        static int LearnedLevel(int abilityID)
        {
            DataBaseManager.instance.OpenDB();
            Dictionary<int, DataBaseManager.HeroAbilityLevel> levels = DataBaseManager.instance.SelectAbilityLevel();
            DataBaseManager.instance.CloseDB();
            // An ability that has never been learned has no entry in the dictionary and counts as
            // level 0. For example, LearnedLevel(2) reads 0 before the gem finish is confirmed.
            return levels.ContainsKey(abilityID) ? levels[abilityID].learnedLevel : 0;
        }

        // The screen's hero slot for the hero tapped, and his first skill trained for 100 coins.
        static HeroAbilityController TrainFirstSkill(NewHeroViewController screen, int slot)
        {
            // UICamera.Tap returns whether the tap was taken, so a tap the UI ignores fails the
            // test here.
            Assert.True(UICamera.Tap(screen.heroListController.heroViews[slot].gameObject));
            HeroAbilityController abilities = screen.abilityController;
            // Coins are read just before the tap, so the price is checked as a difference whatever
            // the player's balance was.
            int coins = TempleData.Instance.GetCoins();
            Assert.True(UICamera.Tap(abilities.trainAbilityButton.gameObject));
            Assert.Equal(coins - 100, TempleData.Instance.GetCoins());
            EngineLoop.Frame();
            return abilities;
        }

        [Fact]
        public void TheHeroScreenListsTheHeroesAndASkillTrainedIsFinishedAtOnceWithGems()
        {
            PlayerWithPigsy();
            NewHeroViewController screen = HeroScreen();
            HeroView[] slots = screen.heroListController.heroViews;
            // Of the four slots, only the first two are shown: the starting hero and the seeded
            // one.
            Assert.Equal(new[] { true, true, false, false }, Array.ConvertAll(slots, s => s.gameObject.activeSelf));
            Assert.Equal(10200, slots[1].GetHero().modelID);
            Assert.Equal(TextLocalization.GetText("Tuto_Tuto_Hero_Title_MK_Action"), screen.heroInfoController.heroName.text);
            Assert.Equal(1, screen.abilityController.currentAbility.heroAbilityID);

            // Tapping slot 1 switches the name label and the current ability to the seeded hero,
            // whose first skill is ability 2.
            HeroAbilityController abilities = TrainFirstSkill(screen, 1);
            Assert.Equal(TextLocalization.GetText("Tuto_Tuto_Hero_Title_PG_Action"), screen.heroInfoController.heroName.text);
            Assert.Equal(2, abilities.currentAbility.heroAbilityID);
            Assert.Equal(2, TrainingManager.Instance.trainingAbility.heroID);
            Assert.True(abilities.progress.gameObject.activeSelf);
            // The finish button asks 1 gem for this training.
            Assert.Equal("1", abilities.finishedNowButton.cost.text);

            Assert.True(UICamera.Tap(abilities.finishedNowButton.gameObject));
            Popup_UseGemConfirmDlg dialog = UnityEngine.Object.FindObjectOfType<Popup_UseGemConfirmDlg>();
            EngineLoop.Frame();
            // Tapping the finish button only opens the confirm dialog; nothing is learned until
            // its OK is tapped.
            Assert.Equal(0, LearnedLevel(2));
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(dialog, "gobj_BtnOK")));

            Assert.False(TrainingManager.Instance.hasTraining);
            Assert.Equal(1, LearnedLevel(2));
            // The 1 gem shown on the button is taken, leaving 19.
            Assert.Equal(19, TempleData.Instance.GetGems());
            Assert.Equal(1, abilities.hero.abilityDic[2].learnedLevel);
        }

        [Fact]
        public void WithTooFewGemsToFinishTheNotEnoughPopupShowsAndNothingIsTaken()
        {
            GameRun.NewPlayer();
            // All of the player's gems are spent, so the 1-gem finish cannot be paid.
            TempleData.Instance.CostResource(StoreType.Gem, TempleData.Instance.GetGems());
            HeroAbilityController abilities = TrainFirstSkill(HeroScreen(), 0);

            Assert.True(UICamera.Tap(abilities.finishedNowButton.gameObject));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupNotEnoughDialog>());
            Assert.Null(UnityEngine.Object.FindObjectOfType<Popup_UseGemConfirmDlg>());
            Assert.Equal(0, TempleData.Instance.GetGems());
            // The refused finish leaves ability 1 still training.
            Assert.True(TrainingManager.Instance.checkAbilityIsTraining(1));
            Assert.Equal(0, LearnedLevel(1));
        }

        [Fact]
        public void ATrainedSkillReachesItsLevelWhenItsTimeIsUpAndTheHerosSlotShowsItsProgress()
        {
            GameRun.NewPlayer();
            NewHeroViewController screen = HeroScreen();
            HeroAbilityController abilities = TrainFirstSkill(screen, 0);
            TrainingAbility training = TrainingManager.Instance.trainingAbility;
            // The training takes 60 seconds, which the start times moved back below are measured
            // against.
            Assert.Equal(60, training.costTime);
            Assert.True(abilities.subAbilityContainer.GetComponentInChildren<AbilityItem>().timingIcon.activeSelf);

            // Half a minute on, then a minute.
            training.StartTime = DateTime.Now.AddSeconds(-30).ToString();
            // The start time is set 30 seconds back, so 30 of 60 seconds have passed. The slot's
            // slider should read about 0.5, checked within 0.45 to 0.55.
            EngineLoop.Frame();
            Assert.InRange(screen.heroListController.heroViews[0].trainingSprite.sliderValue, 0.45f, 0.55f);
            // 61 seconds is past the 60-second cost, so the next frame finishes the training.
            training.StartTime = DateTime.Now.AddSeconds(-61).ToString();
            EngineLoop.Frame();
            Assert.False(TrainingManager.Instance.hasTraining);
            Assert.Equal(1, LearnedLevel(1));
            Assert.Equal(1, abilities.currentAbility.abilityLevel);
        }

        [Fact]
        public void OnlyOneSkillTrainsAtATime()
        {
            PlayerWithPigsy();
            NewHeroViewController screen = HeroScreen();
            HeroAbilityController abilities = TrainFirstSkill(screen, 0);
            Assert.True(UICamera.Tap(screen.heroListController.heroViews[1].gameObject));
            int coins = TempleData.Instance.GetCoins();
            // This tap comes while ability 1 is still training. It takes no coins and starts
            // nothing for ability 2; the popup is shown instead.
            Assert.True(UICamera.Tap(abilities.trainAbilityButton.gameObject));

            Assert.Equal(coins, TempleData.Instance.GetCoins());
            Assert.Null(TrainingManager.Instance.getTrainingByID(2));
            Assert.Equal(1, TrainingManager.Instance.trainingAbility.AbilityID);
            Assert.True(abilities.heroAbilityPopUp.gameObject.activeSelf);
        }

        [Fact]
        public void ATrainingGoesOnWhileTheGameIsClosed()
        {
            GameRun.NewPlayer();
            TrainFirstSkill(HeroScreen(), 0);
            string started = TrainingManager.Instance.trainingAbility.StartTime;

            // The player closes the game and opens it again a minute later.
            EngineLoop.Reset(EngineLoop.RunFolder, EngineLoop.ResourcesFolder);
            // The stored start time is found by its exact string, the same one read back at the
            // start of the test, and replaced with one 61 seconds earlier.
            PlayerPrefs.SetString("TrainingAbilities", PlayerPrefs.GetString("TrainingAbilities").Replace(started, DateTime.Now.AddSeconds(-61).ToString()));
            // Right after the reset and before any frame runs, the training has been loaded but
            // not yet finished.
            Assert.Equal(0, LearnedLevel(1));
            Assert.Equal(1, TrainingManager.Instance.trainingAbility.AbilityID);

            // The first frame after the relaunch finishes the overdue training.
            EngineLoop.Frame();
            Assert.False(TrainingManager.Instance.hasTraining);
            Assert.Equal(1, LearnedLevel(1));
        }

        [Fact]
        public void TheHerosWeaponIsLevelledUpWithCoinsOnItsPanelAndSaved()
        {
            GameRun.NewPlayer();
            HeroInfoController info = HeroScreen().heroInfoController;
            // The new player's weapon, equipment 101, starts at level 1.
            Assert.Equal("equip_101_1", info.weaponSprite.normalSprite);
            Assert.True(UICamera.Tap(info.weaponObj));
            HeroEquipInfoShowController weapon = info.heroEquipinfoSC;
            Assert.True(weapon.gameObject.activeSelf);
            Assert.Equal("Lv. 1/10", weapon.Level.text);
            int coins = TempleData.Instance.GetCoins();

            // One level-up costs 100 coins and moves the label from 1/10 to 2/10.
            Assert.True(UICamera.Tap(weapon.leveUpBt));
            Assert.Equal(coins - 100, TempleData.Instance.GetCoins());
            Assert.Equal("Lv. 2/10", weapon.Level.text);
            DataBaseManager.instance.OpenDB();
            List<DBHeroEquipmentData> saved = DataBaseManager.instance.LoadHeroEquipmentTableData();
            DataBaseManager.instance.CloseDB();
            // The new level is written to the save's equipment table, not only to the panel.
            Assert.Equal(2, saved.Find(e => e.id == 101).level);
        }
    }
}
