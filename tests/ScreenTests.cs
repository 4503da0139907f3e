using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // NGUI screens, clicked through the UI camera as a touch would click them.
    public class ScreenTests
    {
        [Fact]
        public void SignatureErrorSceneButtonQuitsTheGame()
        {
            GameRun.Boot();
            GameRun.LoadScene("SigCheckError");
            GameRun.UiCamera();
            SigErrorSceneMgr scene = Object.FindObjectOfType<SigErrorSceneMgr>();
            EngineLoop.Frame();
            Assert.False(EngineLoop.QuitRequested);

            Assert.True(UICamera.Tap(scene.gobj_Button));
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
