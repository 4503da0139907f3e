/*
 * Buys a transform in the second temple's monster book, then equips it from the first temple's
 * hero screen, checking the save after each step. SavedTransforms is the only read of owned
 * transforms; it opens and closes the database around each read. The seed runs inside NewPlayer,
 * so monster 32100 is already met when the book is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Transforms: one bought in the monster book (its transform monster seen), kept in the save, then chosen on the
    // hero screen's transform picker, which the Monkey King's transform ability opens.
    public class TransformTests
    {
        static List<int> SavedTransforms()
        {
            DataBaseManager.instance.OpenDB();
            List<int> ids = DataBaseManager.instance.GetAllCompoundTransform();
            DataBaseManager.instance.CloseDB();
            return ids;
        }

        [Fact]
        public void ATransformBoughtInTheMonsterBookIsSavedAndThenChosenOnTheHeroScreen()
        {
            // The player has met the transform monster 32100.
            GameRun.NewPlayer(() =>
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.InsertNewIdentifyMonster(32100);
                DataBaseManager.instance.CloseDB();
            });
            // Before the purchase the save holds only transform 10400, the one every new player
            // here starts with.
            Assert.Equal(new List<int> { 10400 }, SavedTransforms());
            MonsterViewController book = GameRun.EnterTemple(2).contentParent.GetComponentInChildren<MonsterViewController>();
            // The GetMonster null check skips cells that have no monster, so only the cell for
            // 32100 is matched.
            MonsterView cell = Array.Find(book.GetComponentsInChildren<MonsterView>(), c => c.GetMonster() != null && c.GetMonster().monsterID == 32100);
            // The gem count is read before the tap so the price can be checked as a difference: 10
            // gems are taken.
            int gems = TempleData.Instance.GetGems();

            Assert.True(UICamera.Tap(cell.gameObject));
            Assert.Equal(TextLocalization.GetText("UI_Ally_Desc_Transformation_String"), book.symbo_allyLabel.text);
            Assert.False(book.GetItButton.activeSelf);
            Assert.True(UICamera.Tap(book.buyButtonBg.gameObject));
            DataBaseManager.instance.CloseDB(); // the one the details left open

            Assert.Equal(gems - 10, TempleData.Instance.GetGems());
            Assert.Equal(new List<int> { 10400, 10401 }, SavedTransforms());
            Assert.Equal("had compound", book.remander.text);

            // Back on the map, the heroes' temple; the Monkey King's transform ability (his second skill) opens the picker.
            GameRun.LoadScene("WorldMap");
            HeroAbilityController abilities = GameRun.EnterTemple(1).contentParent.GetComponentInChildren<HeroAbilityController>();
            EngineLoop.Frame();
            AbilityItem transformAbility = abilities.subAbilityContainer.GetComponentsInChildren<AbilityItem>()[1];
            Assert.True(UICamera.Tap(transformAbility.gameObject));
            Assert.Equal(14, abilities.currentAbility.heroAbilityID);
            Assert.True(UICamera.Tap(abilities.tranformopenbt));
            EngineLoop.Frame();
            TransFormController picker = abilities.transformControler;
            Assert.True(picker.gameObject.activeSelf);
            TransFormItem[] slots = picker.GetComponentsInChildren<TransFormItem>();
            // The range [0..3] takes the first three slots: the two owned ids in save order, then
            // 0 for a slot with nothing in it.
            Assert.Equal(new[] { 10400, 10401, 0 }, Array.ConvertAll(slots, s => s.transformID)[0..3]);
            Assert.True(slots[0].equipTrans.gameObject.activeSelf);

            Assert.True(UICamera.Tap(slots[1].gameObject));
            Assert.True(picker.equipButton.isEnabled);
            Assert.True(UICamera.Tap(picker.equipButton.gameObject));
            // Equipping stores the chosen id in PlayerPrefs and moves the equip mark, so only slot
            // 1 shows it afterwards.
            Assert.Equal(10401, PlayerPrefs.GetInt(Const.SELECT_TRANSFORM_ID));
            Assert.True(slots[1].equipTrans.gameObject.activeSelf);
            Assert.False(slots[0].equipTrans.gameObject.activeSelf);
        }
    }
}
