/*
 * Drives the temple's monster book through its UI and checks what it shows and saves. Each test
 * seeds a new player with one identified monster inside NewPlayer's callback, so the row exists
 * before MonsterBook opens the book. MonsterBook enters temple entrance 2 and finds the book's
 * controller in the scene, and ViewState reads back a monster's saved view state. The cells are
 * then tapped with UICamera.Tap, whose result says whether a tap was taken, and the labels, the
 * gem count and the database are checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The temple's monster book: the monsters the player has seen listed first, a seen one's details shown.
    public class MonsterBookTests
    {
        // The temple's monster book entrance tapped on the world map: the temple opens with the panel TempleItemTable
        // names for it.
        static MonsterViewController MonsterBook()
        {
            GameRun.EnterTemple(2);
            return UnityEngine.Object.FindObjectOfType<MonsterViewController>();
        }

        /// <summary>
        /// Opens the shared database for one read and closes it before returning; the test expects
        /// 1 here once the monster's details have been viewed.
        /// </summary>
        static int ViewState(int monsterID)
        {
            DataBaseManager.instance.OpenDB();
            MonsterSeenInfo seen = DataBaseManager.instance.GetMonsterSeenData(monsterID);
            DataBaseManager.instance.CloseDB();
            return seen.viewState;
        }

        [Fact]
        public void TheBookListsTheMonstersSeenFirstAndShowsAMonstersDetails()
        {
            // The player has met monster 30200 in a level.
            GameRun.NewPlayer(() =>
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.InsertNewIdentifyMonster(30200);
                DataBaseManager.instance.CloseDB();
            });
            MonsterViewController book = MonsterBook();
            MonsterView[] cells = book.GetComponentsInChildren<MonsterView>();

            // Ten cells in all: the one seen monster first, then nine unidentified ones.
            Assert.Equal(10, cells.Length);
            MonsterView seen = cells[0];
            Assert.Equal(30200, seen.GetMonster().monsterID);
            Assert.Equal("enemy_30200", seen.iconSprite.spriteName);
            Assert.True(seen.newicon.activeSelf);
            for (int i = 1; i < cells.Length; i++)
            {
                Assert.Equal(Const.UnidentifiyMonsterName, cells[i].iconSprite.spriteName);
                // Tap reports false here: a cell whose monster hasn't been seen takes no tap.
                Assert.False(UICamera.Tap(cells[i].gameObject));
            }

            Assert.True(UICamera.Tap(seen.gameObject));
            Assert.Same(seen, book.selectedMonsterView);
            Assert.Equal("UI_Rim_Selected", seen.selectSprite.spriteName);
            Assert.Equal("400", book.hpValueLabel.text);
            Assert.Equal("30", book.dmgValueLabel.text);
            Assert.False(book.symbo_ally.activeSelf);
            Assert.Equal(1, book.modelParent.childCount);
            // Viewed: its "new" mark goes, and stays gone in the save.
            Assert.False(seen.newicon.activeSelf);
            // The shared connection is closed before ViewState opens it again for its read.
            DataBaseManager.instance.CloseDB();
            Assert.Equal(1, ViewState(30200));
        }

        [Fact]
        public void ATransformBoughtWithTooFewGemsOpensTheStoreViewAndTakesNothing()
        {
            GameRun.NewPlayer(() =>
            {
                DataBaseManager.instance.OpenDB();
                DataBaseManager.instance.InsertNewIdentifyMonster(32100);
                DataBaseManager.instance.CloseDB();
            });
            MonsterViewController book = MonsterBook();
            // GetMonster can be null for a cell, so it is checked before the ID is compared.
            MonsterView transform = Array.Find(book.GetComponentsInChildren<MonsterView>(), c => c.GetMonster() != null && c.GetMonster().monsterID == 32100);
            Assert.True(UICamera.Tap(transform.gameObject));
            DataBaseManager.instance.CloseDB();
            // Spends all gems but five, whatever the new player starts with: with 20 gems the cost
            // is 15, leaving 5.
            TempleData.Instance.CostResource(StoreType.Gem, TempleData.Instance.GetGems() - 5);

            // With 5 gems the buy opens the store view on its gem page and the not-enough popup,
            // and takes nothing: the gems stay at 5 and no compound transform 10401 is saved.
            Assert.True(UICamera.Tap(book.buyButtonBg.gameObject));
            EngineLoop.Frame();
            StoreView store = UnityEngine.Object.FindObjectOfType<StoreView>();
            Assert.True(store.gemStore.activeSelf);
            Assert.False(store.coinStore.activeSelf);
            PopupNotEnoughDialog popup = UnityEngine.Object.FindObjectOfType<PopupNotEnoughDialog>();
            Assert.Equal(TextLocalization.GetText("UI_Genaric_Desc_Need_More_Gem_String"), ((UILabel)GameRun.Field(popup, "label_Content")).text);
            Assert.Equal(5, TempleData.Instance.GetGems());
            DataBaseManager.instance.OpenDB();
            Assert.DoesNotContain(10401, DataBaseManager.instance.GetAllCompoundTransform());
            DataBaseManager.instance.CloseDB();
        }
    }
}
