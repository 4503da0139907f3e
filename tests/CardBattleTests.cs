using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The card battle: the world map menu's CardBattle item opens the temple's rob-gems panel; a missing gem's cell lists
    // the players holding it, the one picked is fought with a deck of the player's cards in the CardBattle scene.
    public class CardBattleTests
    {
        static void Tap(GameObject go)
        {
            Assert.True(UICamera.Tap(go));
            EngineLoop.Frame();
        }

        // The CardBattle scene's layout (the two sides' card controllers with their hero, assault and structure places)
        // under its BeatLogic, then the fight run to its reward view; the two sides' hero cards.
        static NetCard[] Fight()
        {
            BeatLogic fight = Object.FindObjectOfType<BeatLogic>();
            FightCardsController[] sides = new[] { "SelfCardController", "EnemyCardController" }.Select(name =>
            {
                GameObject side = new GameObject(name);
                side.transform.parent = fight.transform;
                foreach (string place in new[] { "HeroCard", "AssaultCards", "StructureCards" })
                    new GameObject(place).transform.parent = side.transform;
                return GameRun.AddTo<FightCardsController>(side);
            }).ToArray();
            for (int i = 0; i < 60000 && Object.FindObjectOfType<CardRewardView>() == null; i++) EngineLoop.Frame();
            Assert.NotNull(Object.FindObjectOfType<CardRewardView>());
            return sides.Select(side => side.transform.Find("HeroCard/Hero").GetComponent<NetCardView>().getNetCard()).ToArray();
        }

        [Fact]
        public void AGemIsRobbedWithTwoCardsAndTheFightEndsWithItsWinnersReward()
        {
            GameRun.NewPlayer();
            GameObject menu = new GameObject("Menu");
            menu.transform.parent = GameRun.UiCamera("World Map Camera").transform;
            GameRun.AddTo<MenuButton>(menu);
            GameObject item = new GameObject("CardBattle", typeof(BoxCollider));
            item.transform.parent = menu.transform;
            UIButtonMessage message = item.AddComponent<UIButtonMessage>();
            message.target = menu;
            message.functionName = "MenuItemOnClick";
            Tap(item);
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Temple");
            EngineLoop.RunFrames(2);
            TempleMenu temple = Object.FindObjectOfType<NewTempleViewController>().templeMenu;
            BattleContentView content = temple.contentParent.GetComponentInChildren<BattleContentView>();

            // Gem 2 is one the new player lacks (NetPlayer holds 1, 3 and 4): its cell lists the players holding it.
            GameObject gems = content.gemsPanel;
            Assert.True(gems.transform.Find("Grid/Equipment/Gem1/Owned").gameObject.activeSelf);
            Tap(gems.transform.Find("Grid/Equipment/Gem2").gameObject);
            FriendListCell player = gems.GetComponentInChildren<FriendListCell>();
            Assert.Equal("tester1", player.GetComponentInChildren<UILabel>().text);
            Tap(player.gameObject);
            Assert.Equal(2, TempleData.Instance.wantRomFragmentID);

            // At most five cards: the sixth stays a candidate; three put back leave two.
            SelectCardPanel panel = Object.FindObjectOfType<SelectCardPanel>();
            CandidateView candidates = panel.GetComponentInChildren<CandidateView>();
            SelectedCardView selected = panel.GetComponentInChildren<SelectedCardView>();
            NetCardView[] cards = candidates.GetComponentsInChildren<NetCardView>().Where(c => c.getNetCard().type != CardType.Commander).ToArray();
            for (int i = 0; i < 6; i++) Tap(cards[i].gameObject);
            Assert.Equal(5, selected.GetComponentsInChildren<NetCardView>().Length);
            Assert.Same(candidates.GridGO.transform, cards[5].transform.parent);
            for (int i = 2; i < 5; i++) Tap(cards[i].gameObject);
            Assert.Equal(new[] { cards[0], cards[1] }, selected.GetComponentsInChildren<NetCardView>());

            Tap(panel.transform.Find("OK").gameObject);
            Assert.Equal("CardBattle", Application.loadedLevelName);
            Assert.Equal(new[] { 2, 3, 6, 13, 17 }, TempleData.Instance.targetCardList);
            NetCard[] heroes = Fight();
            CardRewardView reward = Object.FindObjectOfType<CardRewardView>();
            Assert.Equal(new[] { 1, 8 }, heroes.Select(h => h.cardID));
            Assert.Equal(heroes[1].hp <= 0 ? "victory" : "you-lose", reward.contantSprite.spriteName);
            Tap(reward.transform.Find("Button").gameObject);
            Assert.Equal("Temple", Application.loadedLevelName);
        }

        // Decks with no card that attacks: no hero falls, and past the round cap the fight is the player's loss.
        [Fact]
        public void AFightNoHeroLosesEndsAfterFortyOneRoundsAsTheLocalPlayersLoss()
        {
            GameRun.NewPlayer();
            TempleData.Instance.myCardList = new List<int> { 3 };
            TempleData.Instance.targetCardList = new List<int> { 5, 7 };
            GameRun.LoadScene("CardBattle");
            NetCard[] heroes = Fight();
            Assert.True(heroes.All(h => h.hp > 0));
            Assert.Equal("Round 41", Object.FindObjectOfType<BeatLogic>().roundNumLabel.text);
            Assert.Equal("you-lose", Object.FindObjectOfType<CardRewardView>().contantSprite.spriteName);
        }
    }
}
