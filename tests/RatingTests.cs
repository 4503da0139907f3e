using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rate-us flow: winning a level that unlocks one of the chosen levels (LevelUnlock_RateUs on the win screen)
    // opens UserRateManager's dialog over the popup layer; the answer is kept per game version in PlayerPrefs.
    public class RatingTests
    {
        class Level
        {
            public UICamera uiCamera;
            public CameraControl camera;
            public LevelUnlock_RateUs rateUs;
        }

        // A level as the win screen finds it: its UI (Profabs/InGameUI) with the win screen's LevelUnlock_RateUs, which
        // asks for a rating when level 2 or 4 is unlocked, and the level camera's control. The game has written its
        // version.
        static Level WonLevel()
        {
            BattleTests.EnterLevelOne();
            PlayerPrefs.SetString("GameVersion", GameVersionManager.Instance.version);
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, false);
            EngineLoop.RunFrames(2);
            InGameUIManager ui = scene.ui;
            Level level = new Level();
            level.camera = CameraControl.Instance;
            level.uiCamera = ui.inGameCamera;
            level.rateUs = ui.winPanel.winDirector.csLevelUnlockRateUs;
            LevelUnlock_RateUs.rateUsState = false;
            return level;
        }

        // The dialog on top of the popup layer, or null when none is up.
        static UserRateController Dialog()
        {
            if (PopupLayer.Instance.modelViewList.Count == 0) return null;
            return PopupLayer.Instance.modelViewList[PopupLayer.Instance.modelViewList.Count - 1].GetComponent<UserRateController>();
        }

        static GameObject Part(UserRateController dialog, string field)
        {
            return (GameObject)typeof(UserRateController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
        }

        // Unlocking level 2 opens the dialog over the level, whose UI camera stops taking touches; the player taps
        // OK: the dialog closes, the level's UI camera is back, and the rating is recorded for this version, so
        // unlocking level 4 asks no more.
        [Fact]
        public void UnlockingAChosenLevelAsksForARatingOnce()
        {
            Level level = WonLevel();

            level.rateUs.OnLevelUnlocked(2);
            EngineLoop.Frame();
            UserRateController dialog = Dialog();
            Assert.NotNull(dialog);
            Assert.True(LevelUnlock_RateUs.rateUsState);
            Assert.False(level.uiCamera.enabled);
            Assert.False(level.camera.enabled);
            Assert.True(Part(dialog, "btn_Nevermore").activeSelf);
            Transform popup = dialog.GetComponent<UserRateDlgPopup>().target;
            Assert.True(popup.localScale.x < 1f); // it scales in
            EngineLoop.RunFrames(90);
            Assert.Equal(Vector3.one, popup.localScale);

            Assert.True(UICamera.Tap(Part(dialog, "btn_OK")));
            EngineLoop.Frame();
            Assert.Null(Dialog());
            Assert.True(dialog == null);
            Assert.True(level.uiCamera.enabled);
            Assert.True(UserRateManager.Instance.HasAutoPopupRecord());

            level.rateUs.OnLevelUnlocked(4);
            EngineLoop.Frame();
            Assert.Null(Dialog());
        }

        // "Next time" closes the dialog without a record, so the next chosen level asks again; "no thanks" (its content
        // shown by a tap on the mask) records
        // the version, so no level asks again until the game's version changes. A level not chosen never asks.
        [Fact]
        public void NextTimeAsksAgainNoThanksWaitsForANewVersion()
        {
            Level level = WonLevel();

            level.rateUs.OnLevelUnlocked(3);
            EngineLoop.Frame();
            Assert.Null(Dialog());

            level.rateUs.OnLevelUnlocked(2);
            EngineLoop.Frame();
            Assert.True(UICamera.Tap(Part(Dialog(), "btn_NextTime")));
            EngineLoop.Frame();
            Assert.Null(Dialog());
            Assert.False(UserRateManager.Instance.HasAutoPopupRecord());

            level.rateUs.OnLevelUnlocked(4);
            EngineLoop.Frame();
            // With "no thanks" offered, the mask is up and the content hidden until the mask is tapped.
            GameObject content = Part(Dialog(), "GO_Show");
            Assert.False(content.activeSelf);
            Assert.True(UICamera.Tap(Part(Dialog(), "GO_Mask")));
            Assert.True(content.activeSelf);
            Assert.False(Part(Dialog(), "GO_Mask").activeSelf);
            Assert.True(UICamera.Tap(Part(Dialog(), "btn_Nevermore")));
            EngineLoop.Frame();
            Assert.Null(Dialog());
            Assert.Equal(GameVersionManager.Instance.version, PlayerPrefs.GetString("UserReviewVersion"));

            level.rateUs.OnLevelUnlocked(2);
            EngineLoop.Frame();
            Assert.Null(Dialog());

            PlayerPrefs.SetString("GameVersion", "1.1.0"); // a later version has run
            level.rateUs.OnLevelUnlocked(2);
            EngineLoop.Frame();
            Assert.NotNull(Dialog());
        }
    }
}
