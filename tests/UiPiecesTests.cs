/*
 * Exercises the game's UI pieces as xunit tests. Each test builds or loads a screen or prefab,
 * advances the game with EngineLoop frames, taps named parts through UICamera.Tap, and checks
 * labels, sprites, active flags and the popup layer's modelViewList. Part and Text look children
 * up by name under a screen's transform, so the test strings must match the prefab hierarchy.
 * PopupLayer.Instance, PlayerPrefs and CultureInfo.CurrentCulture are static and outlive a test,
 * so the culture test puts the culture back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The project's UI pieces (dialogs, masks, the loading view, reward items, fades, counters) in the screens that
    // hold them, touched through the UI camera as a finger would.
    public class UiPiecesTests
    {
        /// <summary>
        /// Transform.Find returns null for a name that isn't there, and reading .gameObject on that
        /// throws. A renamed prefab part therefore fails the test at this lookup, not at a later
        /// assert.
        /// </summary>
        static GameObject Part(Component screen, string field)
        {
            return screen.transform.Find(field).gameObject;
        }

        /// <summary>
        /// If the named part has no UILabel, GetComponent returns null and reading .text throws.
        /// </summary>
        static string Text(Component screen, string field)
        {
            return Part(screen, field).GetComponent<UILabel>().text;
        }

        // The popup layer, made from its prefab the first time the game asks for it.
        static PopupLayer PopupLayerWithSlots()
        {
            // One frame passes after the first access so the layer's start-up code has run before
            // any view is pushed into it.
            PopupLayer layer = PopupLayer.Instance;
            EngineLoop.Frame();
            return layer;
        }

        // A prefab of the game's views, made as the game makes it.
        static T View<T>(string path) where T : Component
        {
            // The cast to GameObject fails if the asset at path isn't a GameObject.
            // GetComponent<T> gives null when the instance's root lacks a T.
            return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(path))).GetComponent<T>();
        }

        static SimpleDialog NewSimpleDialog()
        {
            SimpleDialog dialog = View<SimpleDialog>(Const.popUplayerCellPath + Const.SimpleDialogName);
            // The frame lets the new dialog run its start-up before the test sets content or taps
            // it.
            EngineLoop.Frame();
            return dialog;
        }

        [Fact]
        public void VictoryRewardsShowEachRewardThroughItsItem()
        {
            GameRun.Boot();
            VictoryRewardController screen = GameRun.Load<VictoryRewardController>();
            // The source item gets a FeedBackItemCtrl and is switched off before ShowRewards. The
            // asserts then expect exactly two children under rewardGrid, named reward_10001 and
            // reward_10002 in list order.
            GameObject source = Part(screen, "rewardItem_Source");
            GameRun.AddTo<FeedBackItemCtrl>(source);
            source.SetActive(false);

            // The two rewards cover both branches. Coins have num 300 and rarity 1, expected as
            // "x300", a grey rim and no shine. The ally has num 0 and rarity 4, expected as a
            // hidden count label, a purple rim and one shine child.
            screen.ShowRewards(new List<RewardItem>
            {
                new RewardItem { itemName = "Coins", atlasName = "Shopatlas", spriteName = "item_coin01", num = 300, rarity = 1 },
                new RewardItem { itemName = "Old Monkey", atlasName = "Ally", spriteName = "ally_23600", num = 0, rarity = 4 },
            });
            // The frame lets the new items lay themselves out before the grid is read.
            EngineLoop.Frame();

            Transform grid = Part(screen, "rewardGrid").transform;
            Assert.Equal(2, grid.childCount);
            FeedBackItemCtrl coins = grid.Find("reward_10001").GetComponent<FeedBackItemCtrl>();
            Assert.Equal("x300", Text(coins, "label_Num"));
            Assert.Equal("Coins", Text(coins, "label_Name"));
            Assert.Equal("item_coin01", Part(coins, "sprite_Icon").GetComponent<UISprite>().spriteName);
            Assert.Equal("Shopatlas", Part(coins, "sprite_Icon").GetComponent<UISprite>().atlas.name);
            Assert.Equal("UI_Rim_Grey", Part(coins, "sprite_Rim").GetComponent<UISprite>().spriteName);
            Assert.Equal(0, Part(coins, "tf_Shine").transform.childCount);

            // An unlock has no count; a rare one has its rarity's rim and shine.
            FeedBackItemCtrl ally = grid.Find("reward_10002").GetComponent<FeedBackItemCtrl>();
            Assert.False(Part(ally, "label_Num").activeSelf);
            Assert.Equal("Old Monkey", Text(ally, "label_Name"));
            Assert.Equal("UI_Rim_Purple", Part(ally, "sprite_Rim").GetComponent<UISprite>().spriteName);
            Assert.Equal(1, Part(ally, "tf_Shine").transform.childCount);
        }

        [Fact]
        public void RewardItemKeepsItsNameHiddenWhenTheScreenHidItBeforeSettingIt()
        {
            GameRun.Boot();
            FeedBackItemCtrl item = View<FeedBackItemCtrl>("Profabs/InGame/Reward_Item");

            // Hiding the name before any item is set must survive both later SetItem calls. The
            // label still takes the newest text, "Gems", but stays inactive.
            item.ShowNameLabel(false);
            item.SetItem(new RewardItem { itemName = "Coins", spriteName = "item_coin01", num = 10, rarity = 5 });
            item.SetItem(new RewardItem { itemName = "Gems", spriteName = "item_gem01", num = 5, rarity = 5 });
            EngineLoop.Frame();
            Assert.False(Part(item, "label_Name").activeSelf);
            Assert.Equal("Gems", Text(item, "label_Name"));
            // The second item's shine replaces the first one's.
            Assert.Equal(1, Part(item, "tf_Shine").transform.childCount);
        }

        [Fact]
        public void DialogOkClosesTheModalViewAndGivesTheScreenItsCameraBack()
        {
            GameRun.Boot();
            // The screen camera is passed to PopupModelView with true, and the layer switches it
            // off while the dialog is modal.
            UICamera screenCamera = GameRun.UiCamera("Screen Camera");
            PopupLayer layer = PopupLayerWithSlots();
            SimpleDialog dialog = NewSimpleDialog();
            int closed = 0;

            PopupLayer.Instance.PopupModelView(screenCamera, dialog.transform, true);
            dialog.SetContent("Error", "Can't connect to the server.");
            // The close delegate is set after SetContent. The OK tap must call it exactly once.
            dialog.closeDialogViewDelegate = () => closed++;
            Assert.False(screenCamera.enabled);
            Assert.Equal("Error", Text(dialog, "label_Title"));
            Assert.Equal("Can't connect to the server.", Text(dialog, "label_Content"));

            // All of these take effect within the tap itself, before any frame: the delegate has
            // run, modelViewList is empty, and the screen camera is enabled again.
            Assert.True(UICamera.Tap(Part(dialog, "gobj_ButtonOK")));
            Assert.Equal(1, closed);
            Assert.Empty(layer.modelViewList);
            Assert.True(screenCamera.enabled);
            EngineLoop.Frame();
            // The dialog is gone only after one more frame. Unity's overloaded == reports a
            // destroyed object as null, which is why == null is used here rather than Assert.Null.
            Assert.True(dialog == null);
        }

        [Fact]
        public void DialogPlacedInAScreenOnlyHidesSoTheScreenCanShowItAgain()
        {
            GameRun.Boot();
            // The dialog is never pushed into the popup layer here. OK then only deactivates it,
            // and after a frame the object still exists so a screen can show it again.
            GameRun.UiCamera("UI Camera");
            PopupLayer layer = PopupLayerWithSlots();
            SimpleDialog dialog = NewSimpleDialog();

            Assert.True(UICamera.Tap(Part(dialog, "gobj_ButtonOK")));
            EngineLoop.Frame();

            Assert.True(dialog != null);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Empty(layer.modelViewList);
        }

        [Fact]
        public void LoadingMaskShowsItsDialogOnlyWhenTheWaitRunsOutAndItsOkClosesTheMask()
        {
            GameRun.Boot();
            PopupLayer layer = PopupLayerWithSlots();
            LoadingAndMask mask = View<LoadingAndMask>(Const.popUplayerCellPath + Const.LoadingAndMask);
            SimpleDialog dialog = mask.simpleDialog.GetComponent<SimpleDialog>();

            // As the waiting scripts do: into the layer, then the wait and the error text.
            layer.PopupModelView(null, mask.transform, true);
            mask.duration = 2f;
            dialog.SetContent("Error", "Can't connect to the server.");

            // With duration 2, the loading mark is still up after 55 frames and the dialog is
            // showing after 65. This places the switch between those two frame counts.
            EngineLoop.RunFrames(55);
            Assert.True(mask.loadingMark.activeSelf);
            Assert.False(mask.simpleDialog.activeSelf);

            EngineLoop.RunFrames(10);
            Assert.False(mask.loadingMark.activeSelf);
            Assert.True(mask.simpleDialog.activeSelf);
            Assert.Equal("Can't connect to the server.", Text(dialog, "label_Content"));

            EngineLoop.Frame();
            // OK on the mask's own dialog removes the whole mask from the layer at once. The mask
            // object itself is destroyed after the next frame.
            Assert.True(UICamera.Tap(Part(dialog, "gobj_ButtonOK")));
            Assert.Empty(layer.modelViewList);
            EngineLoop.Frame();
            Assert.True(mask == null);
        }

        [Fact]
        public void LoadingViewLoadsTheLevelByItsBuildIndexAndThenLeavesThePopupLayer()
        {
            GameRun.Boot();
            PopupLayer layer = PopupLayerWithSlots();
            LoadingView view = View<LoadingView>(Const.LoadingPath + Const.LoadingName);
            layer.PopupModelView(view.transform);
            UISlider bar = Part(view, "prograssBar").GetComponent<UISlider>();

            // The level index comes from EngineLoop.SceneNames.IndexOf, so the view must load by
            // build index. The bar reads 0 right after the call.
            view.LoadLevelbyID(EngineLoop.SceneNames.IndexOf("SigCheckError"));
            Assert.Equal(0f, bar.value);
            // Within three frames the scene has loaded and its SigErrorSceneMgr exists. The view
            // has left modelViewList and been destroyed, while the layer itself survives the scene
            // change.
            EngineLoop.RunFrames(3);

            Assert.Equal("SigCheckError", Application.loadedLevelName);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SigErrorSceneMgr>());
            Assert.Empty(layer.modelViewList);
            Assert.True(view == null);
            Assert.True(layer != null);
        }

        [Fact]
        public void GateResultHoldsTheGameWhileItWaitsThenShowsOnce()
        {
            BattleTests.EnterLevelOne();
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, false);
            EngineLoop.RunFrames(2);
            InGameUIManager ui = scene.ui;
            GateResultPanel panel = ui.gateWinResultPanel;

            // Two results arrive back to back. The panel ends up with the win title, so the
            // second, false call does not replace the first.
            panel.showPanel(true);
            panel.showPanel(false);
            Assert.True(ui.isWaitingGateResult);
            // The wait lasts more than 20 frames but no more than 40. Until it ends the panel
            // stays hidden and isWaitingGateResult stays true.
            EngineLoop.RunFrames(20);
            Assert.True(ui.isWaitingGateResult);
            Assert.False(panel.gobj_Panel.activeSelf);

            EngineLoop.RunFrames(20);
            Assert.False(ui.isWaitingGateResult);
            Assert.True(panel.gobj_Panel.activeSelf);
            Assert.True(panel.gobj_WinTitle.activeSelf);
            Assert.False(panel.gobj_LoseTitle.activeSelf);
        }

        [Fact]
        public void NumberCountsOnToTheNewTotalAndStopsExactlyThere()
        {
            GameRun.Boot();
            NumberAnimator counter = GameRun.Load<NumberAnimator>();
            UILabel label = Part(counter, "numberLabel").GetComponent<UILabel>();

            // The label shows the start value at once. After 15 frames it must lie strictly
            // between 100 and 1000.
            counter.StartAnim(100, 1000, 1f);
            Assert.Equal("100", label.text);
            EngineLoop.RunFrames(15);
            int shown = int.Parse(label.text);
            Assert.InRange(shown, 101, 999);

            // A new change starts over from where the caller says.
            counter.StartAnim(1000, 37, 1f);
            // A one-second count down from 1000 to 37 must land on exactly 37 within 31 frames.
            // Five more frames must not move it past the target.
            EngineLoop.RunFrames(31);
            Assert.Equal("37", label.text);
            EngineLoop.RunFrames(5);
            Assert.Equal("37", label.text);
        }

        [Fact]
        public void VideoOfferWindowReadsBackTheTimeAsTheCallerWroteItInItsCulture()
        {
            GameRun.Boot();
            CultureInfo before = CultureInfo.CurrentCulture;
            CultureInfo dotted = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Cloned from the invariant culture with "." as the time separator.
            dotted.DateTimeFormat.TimeSeparator = ".";
            try
            {
                CultureInfo.CurrentCulture = dotted;
                // With nothing saved under the key, timeDistance with 12 as its limit returns
                // true.
                Assert.True(ShowVideoControl.timeDistance(12, 0, "ShowVideoGetGemslastTime"));

                // In a .NET custom format the ":" is the culture's time separator. Under the
                // dotted culture the saved string reads like "yyyy-MM-dd HH.mm.ss", and
                // timeDistance must parse it back in that same culture.
                PlayerPrefs.SetString("ShowVideoGetGemslastTime", DateTime.Now.AddHours(-11).ToString("yyyy-MM-dd HH:mm:ss"));
                Assert.False(ShowVideoControl.timeDistance(12, 0, "ShowVideoGetGemslastTime"));

                // 11 hours ago is inside the 12 limit, so the result is false. 13 hours ago is
                // past it, so the result is true.
                PlayerPrefs.SetString("ShowVideoGetGemslastTime", DateTime.Now.AddHours(-13).ToString("yyyy-MM-dd HH:mm:ss"));
                Assert.True(ShowVideoControl.timeDistance(12, 0, "ShowVideoGetGemslastTime"));
            }
            finally
            {
                // Restored in finally so a failing assert doesn't leave the dotted culture for
                // later tests.
                CultureInfo.CurrentCulture = before;
            }
        }

        [Fact]
        public void RequiredUpdateDialogHasNoCancelAndStaysAfterUpdate()
        {
            GameRun.Boot();
            GameRun.UiCamera("UI Camera");
            CheckVersionFromServerController check = GameRun.Load<CheckVersionFromServerController>();
            GameObject dialog = Part(check, "gobj_Dialog");
            dialog.SetActive(false);

            // With 0 as the fourth argument no dialog appears. With 1 and 1 it shows without
            // Cancel and stays open after Update. With 1 and 0, Cancel is there and closes it.
            check.ShowDialog("http://127.0.0.1/download", "New version", "Please update.", 0, 1);
            Assert.False(dialog.activeSelf);

            check.ShowDialog("http://127.0.0.1/download", "New version", "Please update.", 1, 1);
            Assert.True(dialog.activeSelf);
            Assert.Equal("New version", Text(check, "label_Title"));
            Assert.False(Part(check, "gobj_ButtonCancel").activeSelf);
            Assert.True(UICamera.Tap(Part(check, "gobj_ButtonUpdate")));
            Assert.True(dialog.activeSelf);

            check.ShowDialog("http://127.0.0.1/download", "New version", "An update is ready.", 1, 0);
            Assert.True(UICamera.Tap(Part(check, "gobj_ButtonCancel")));
            Assert.False(dialog.activeSelf);
        }
    }
}
