using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The temple screens and the store: the store opened from its button, items bought with the player's coins and
    // gems, and gems bought through the billing stand-in.
    public class TempleStoreTests
    {
        static GameObject Part(Component screen, string field)
        {
            return screen.transform.Find(field).gameObject;
        }

        static Dictionary<string, int> SavedResources()
        {
            DataBaseManager.instance.OpenDB();
            Dictionary<string, int> resources = DataBaseManager.instance.GetAllResource();
            DataBaseManager.instance.CloseDB();
            return resources;
        }

        // The store button of a screen, tapped: the store dialog opens in the popup layer over the screen.
        static StoreDialogMgr OpenStore(UICamera camera)
        {
            GameObject screen = new GameObject("StoreButton");
            screen.transform.parent = camera.transform;
            StoreButton button = screen.AddComponent<StoreButton>();
            Prefabs.FillSerializedFields(button);
            typeof(StoreButton).GetField("uiCamera", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(button, camera);
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(button, "obj_Button")));
            StoreDialogMgr store = Object.FindObjectOfType<StoreDialogMgr>();
            EngineLoop.Frame();
            return store;
        }

        static StoreItemMgr Slot(StoreDialogMgr store, StoreDialogMgr.StoreTabEnum tab, int positionID)
        {
            foreach (StoreTabMgr content in (StoreTabMgr[])GameRun.Field(store, "csTabMgrs"))
                if (content.tabID == (int)tab) return content.GetStoreItem(positionID);
            return null;
        }

        static StoreTabButton TabButton(StoreDialogMgr store, StoreDialogMgr.StoreTabEnum tab)
        {
            foreach (StoreTabButton button in (StoreTabButton[])GameRun.Field(store, "csTabBtns"))
                if (button.tab == tab) return button;
            return null;
        }

        [Fact]
        public void CoinsBoughtWithGemsAreSaved()
        {
            GameRun.NewPlayerServed();
            UICamera camera = GameRun.UiCamera();
            StoreDialogMgr store = OpenStore(camera);
            Assert.False(camera.enabled);
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Potion, store.currentTab);

            Assert.True(UICamera.Tap(TabButton(store, StoreDialogMgr.StoreTabEnum.Coin).obj_Button));
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Coin, store.currentTab);
            StoreItemMgr coins = Slot(store, StoreDialogMgr.StoreTabEnum.Coin, 1);
            Assert.True(coins.gameObject.activeInHierarchy);
            Assert.Equal("x 500", coins.label_ItemNum.text);
            EngineLoop.Frame();

            Assert.True(UICamera.Tap(coins.obj_ItemBtn));
            Popup_UseGemConfirmDlg confirm = Object.FindObjectOfType<Popup_UseGemConfirmDlg>();
            Assert.NotNull(confirm);
            EngineLoop.Frame();
            Assert.Equal(20, SavedResources()[PlayerResource.GemName]);
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(confirm, "gobj_BtnOK")));

            Dictionary<string, int> saved = SavedResources();
            Assert.Equal(15, saved[PlayerResource.GemName]);
            Assert.Equal(700, saved[PlayerResource.coinName]);
            Assert.True(((Store_BuySuccessDlg)GameRun.Field(store, "csBuySuccDlg")).gameObject.activeSelf);
        }

        // Too few gems: the failed dialog shows what is needed and what the player has, nothing is taken, and its OK
        // goes to the tab where gems are sold.
        [Fact]
        public void TooFewGemsShowTheFailedDialogWhoseOkOpensTheGemTab()
        {
            GameRun.NewPlayerServed();
            StoreDialogMgr store = OpenStore(GameRun.UiCamera());
            Assert.True(UICamera.Tap(TabButton(store, StoreDialogMgr.StoreTabEnum.Coin).obj_Button));
            EngineLoop.Frame();

            Assert.True(UICamera.Tap(Slot(store, StoreDialogMgr.StoreTabEnum.Coin, 2).obj_ItemBtn));
            Store_BuyFailedDlg failed = (Store_BuyFailedDlg)GameRun.Field(store, "csBuyFailDlg");
            Assert.True(failed.gameObject.activeSelf);
            Assert.Null(Object.FindObjectOfType<Popup_UseGemConfirmDlg>());
            Assert.Equal("25", ((UILabel)GameRun.Field(failed, "label_NeedNum")).text);
            Assert.Equal("20", ((UILabel)GameRun.Field(failed, "label_HaveNum")).text);
            EngineLoop.Frame();

            // Its Cancel only hides it; asked again, its OK goes to the gem tab.
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(failed, "obj_CancelButton")));
            Assert.False(failed.gameObject.activeSelf);
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Coin, store.currentTab);
            Assert.True(UICamera.Tap(Slot(store, StoreDialogMgr.StoreTabEnum.Coin, 2).obj_ItemBtn));
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(failed, "obj_OKButton")));
            Assert.False(failed.gameObject.activeSelf);
            Assert.Equal(StoreDialogMgr.StoreTabEnum.Gem, store.currentTab);
            Dictionary<string, int> saved = SavedResources();
            Assert.Equal(20, saved[PlayerResource.GemName]);
            Assert.Equal(200, saved[PlayerResource.coinName]);
        }

        // A gem pack bought through Google Play: the server makes the order, the store row waits for its receipt, the
        // billing stand-in ends the purchase unpaid. No gems come, the loading mark goes and another purchase may start.
        [Fact]
        public void GemPackPurchaseEndsUnpaidWithItsOrderPending()
        {
            GameRun.NewPlayerServed();
            UICamera camera = GameRun.UiCamera();
            StoreDialogMgr store = OpenStore(camera);
            StoreBuyGems buyGems = store.csBuyGems;
            GameRun.RunFramesUntil(() => buyGems.gemItemGrid.activeSelf && ServerManager.Instance.initCenterServerToMsg != null);
            Assert.False(buyGems.priceLoading.activeSelf);

            Assert.True(UICamera.Tap(TabButton(store, StoreDialogMgr.StoreTabEnum.Gem).obj_Button));
            StoreItemMgr gems = Slot(store, StoreDialogMgr.StoreTabEnum.Gem, 4);
            Assert.True(gems.gameObject.activeInHierarchy);
            Assert.Equal("x 50", gems.label_ItemNum.text);
            EngineLoop.Frame();
            Assert.True(UICamera.Tap(gems.obj_ItemBtn));
            Assert.True(buyGems.buyLoading.activeSelf);
            Assert.Equal("gems_50", StoreBuyGems.currIAPID);

            GameRun.RunFramesUntil(() => !buyGems.buyLoading.activeSelf);
            EngineLoop.RunFrames(5);
            DataBaseManager.instance.OpenDB();
            string[][] orders = DataBaseManager.instance.SelectAllOrders();
            DataBaseManager.instance.CloseDB();
            string[] order = Assert.Single(orders);
            Assert.EndsWith("_1", order[0]);
            Assert.Equal(string.Empty, order[1]);
            Assert.Equal("1", order[2]);
            Assert.Equal(20, SavedResources()[PlayerResource.GemName]);
            Assert.False(buyGems.failSimpleDlg.activeSelf);
            Assert.Null(ServerManager.Instance.validateOrderToMsg);

            // The purchase is over: the 60-second wait shows no failure later, and the pack can be tried again.
            EngineLoop.RunFrames(60 * 30 + 10);
            Assert.False(buyGems.failSimpleDlg.activeSelf);
            Assert.True(buyGems.BuyGems(4));
        }

        // The bomb tab sells the first bomb for gems: bought, it is one more of the player's bombs in the save.
        [Fact]
        public void ABombBoughtOnTheBombTabIsSaved()
        {
            GameRun.NewPlayerServed();
            StoreDialogMgr store = OpenStore(GameRun.UiCamera());
            int owned = PrayerAndBombsTests.SavedBombs(11100);
            Assert.True(UICamera.Tap(TabButton(store, StoreDialogMgr.StoreTabEnum.Bomb).obj_Button));
            StoreItemMgr bomb = Slot(store, StoreDialogMgr.StoreTabEnum.Bomb, 6);
            Assert.True(bomb.gameObject.activeInHierarchy);
            EngineLoop.Frame();

            Assert.True(UICamera.Tap(bomb.obj_ItemBtn));
            EngineLoop.Frame();
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(Object.FindObjectOfType<Popup_UseGemConfirmDlg>(), "gobj_BtnOK")));
            Assert.Equal(owned + 1, PrayerAndBombsTests.SavedBombs(11100));
            Assert.Equal(10, SavedResources()[PlayerResource.GemName]);
        }

        // The world map's limited gift bag, offered by the server: its dialog shows the store's price; OK makes the
        // server's order and the purchase ends unpaid (the order left pending, nothing given), and Close closes it.
        [Fact]
        public void TheGiftBagOfferIsBoughtUnpaidAndClosed()
        {
            GameRun.NewPlayerServed();
            GameObject root = new GameObject("LimitedGiftBag");
            root.SetActive(false);
            root.transform.parent = GameRun.UiCamera("World Map Camera").transform;
            LimitedGiftBagController bag = GameRun.AddTo<LimitedGiftBagController>(root);
            bag.openDialogButton.gameObject.SetActive(false);
            bag.dialog.SetActive(false);
            // The dialog's two item slots, one for each of the server's rows.
            bag.limitedGiftBagIconArray = new[] { new GameObject("Icon0").AddComponent<UISprite>(), new GameObject("Icon1").AddComponent<UISprite>() };
            bag.limitedGiftBagRimArray = new[] { new GameObject("Rim0").AddComponent<UISprite>(), new GameObject("Rim1").AddComponent<UISprite>() };
            bag.limitedGiftBagNumArray = new[] { new GameObject("Num0").AddComponent<UILabel>(), new GameObject("Num1").AddComponent<UILabel>() };
            root.SetActive(true);
            GameRun.RunFramesUntil(() => bag.openDialogButton.gameObject.activeSelf && LimitedGiftBagController.productID != "" && ServerManager.Instance.initLoginSessionToMsg != null);

            Assert.True(UICamera.Tap(bag.openDialogButton.gameObject));
            GameRun.RunFramesUntil(() => Object.FindObjectOfType<LoadingAndMask>() == null);
            Assert.True(bag.dialog.activeSelf);
            Assert.Equal("US$1.99", bag.costLabel.text);

            Assert.True(UICamera.Tap(bag.okButton.gameObject));
            GameRun.RunFramesUntil(() => Object.FindObjectOfType<LoadingAndMask>() == null);
            DataBaseManager.instance.OpenDB();
            string[] order = Assert.Single(DataBaseManager.instance.SelectAllOrders());
            DataBaseManager.instance.CloseDB();
            Assert.Equal(string.Empty, order[1]);
            Assert.Equal(200, SavedResources()[PlayerResource.coinName]);

            Assert.True(UICamera.Tap(bag.closeButton.gameObject));
            Assert.False(bag.dialog.activeSelf);
        }

        // The world map's temple button opens the temple of its id: the temple screen lists that temple's items, the
        // first chosen with its content sliding in; choosing it again brings no second content.
        [Fact]
        public void TempleButtonOpensTheTempleWithItsFirstItemChosen()
        {
            GameRun.NewPlayer();
            TempleMenu menu = GameRun.EnterTemple(1, 0.25f);
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("LastWorldMapPosition"));
            Assert.Equal(0, menu.CurrentInex);
            TempleItem item = menu.itemParent.GetComponentsInChildren<TempleItem>()[0];
            Assert.Equal("Heroes", item.label.text);
            Assert.Equal("temple-img22s", item.bgSprite.spriteName);
            Assert.Equal(1, menu.contentParent.childCount);
            Transform content = menu.contentParent.GetChild(0);
            Assert.NotNull(content.GetComponent<NewHeroViewController>());
            Assert.True(content.GetComponent<TweenPosition>().enabled);

            Assert.True(UICamera.Tap(item.gameObject));
            Assert.Equal(1, menu.contentParent.childCount);
            EngineLoop.RunFrames(20);
            Assert.Equal(Vector3.zero, content.localPosition);

            // Leaving the temple forgets which one was entered.
            Application.LoadLevel("SigCheckError");
            EngineLoop.Frame();
            Assert.Equal(-1, TempleData.Instance.templeEnterID);
        }
    }
}
