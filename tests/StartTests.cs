using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void TableErrorSceneButtonQuitsTheGame()
        {
            GameRun.Boot();
            GameRun.LoadScene("TableMD5ErrorScene");
            TableMD5ErrorControl control = Object.FindObjectOfType<TableMD5ErrorControl>();
            Assert.NotNull(control);
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);

            control.gameObject.SendMessage("OnBtClick");
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
