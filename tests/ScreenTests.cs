using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // NGUI screens, clicked through the UI camera as a touch would click them.
    public class ScreenTests
    {
        static GameObject UiCamera()
        {
            return new GameObject("UI Camera", typeof(UICamera));
        }

        static GameObject Part(MonoBehaviour screen, string field)
        {
            return screen.transform.Find(field).gameObject;
        }

        [Fact]
        public void BuyFailedDialogAnswersItsButtonsAndHides()
        {
            GameRun.Boot();
            UiCamera();
            Store_BuyFailedDlg dialog = GameRun.Load<Store_BuyFailedDlg>();
            List<bool> answers = new List<bool>();

            dialog.ShowDialog("icon_gem", 50, 20, answers.Add);
            Assert.Equal("50", Part(dialog, "label_NeedNum").GetComponent<UILabel>().text);
            Assert.Equal("20", Part(dialog, "label_HaveNum").GetComponent<UILabel>().text);
            Assert.Equal("icon_gem", Part(dialog, "sprite_HaveIcon").GetComponent<UISprite>().spriteName);

            Assert.True(UICamera.Tap(Part(dialog, "obj_OKButton")));
            Assert.Equal(new[] { true }, answers);
            Assert.False(dialog.gameObject.activeSelf);

            dialog.ShowDialog("icon_gem", 50, 20, answers.Add);
            Assert.True(UICamera.Tap(Part(dialog, "obj_CancelButton")));
            Assert.Equal(new[] { true, false }, answers);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void SignatureErrorSceneButtonQuitsTheGame()
        {
            GameRun.Boot();
            GameRun.LoadScene("SigCheckError");
            UiCamera();
            SigErrorSceneMgr scene = Object.FindObjectOfType<SigErrorSceneMgr>();
            EngineLoop.Frame();
            Assert.False(EngineLoop.QuitRequested);

            Assert.True(UICamera.Tap(scene.gobj_Button));
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
