using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The cut scene before the tutorial's level (cutescene00, which the ally selection loads while the in-game
    // tutorial isn't done): its dialogues, one a tap, drawn from the CutSceneAtlas bundle the boot caches; a tap
    // after the last one loads the level at build index 38, the tutorial's level.
    public class CutSceneTests
    {
        static CutSceneDialugue Dialogue(CutSceneController scene, string name)
        {
            GameObject go = new GameObject(name, typeof(CutSceneDialugue));
            go.transform.parent = scene.transform;
            go.GetComponent<CutSceneDialugue>().cutSceneSprites = new[] { new GameObject("Sprite", typeof(UISprite)).GetComponent<UISprite>() };
            return go.GetComponent<CutSceneDialugue>();
        }

        [Fact]
        public void DialoguesPlayOneATapThenTheTutorialsLevelLoads()
        {
            GameRun.Boot();
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start(Application.streamingAssetsPath + "/Android.zip"));
            Application.LoadLevel(Start.Scenes.First);
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Welcome");

            GameRun.LoadScene("cutescene00");
            // The scene's two dialogues, as it lays them out.
            CutSceneController scene = Object.FindObjectOfType<CutSceneController>();
            scene.cutSceneDialugues = new[] { Dialogue(scene, "Dialogue0"), Dialogue(scene, "Dialogue1") };
            GameRun.RunFramesUntil(() => !scene.juHua.activeSelf);
            Assert.True(scene.cutSceneDialugues[0].gameObject.activeSelf);
            Assert.NotNull(scene.cutSceneDialugues[1].cutSceneSprites[0].atlas);

            Input.GiveMouseButton(0, true, new Vector3(500, 300, 0));
            EngineLoop.Frame();
            Assert.True(scene.cutSceneDialugues[0].gameObject.activeSelf); // a press alone doesn't turn the page
            Input.GiveMouseButton(0, false, new Vector3(500, 300, 0));
            EngineLoop.Frame();
            Assert.False(scene.cutSceneDialugues[0].gameObject.activeSelf);
            Assert.True(scene.cutSceneDialugues[1].gameObject.activeSelf);

            Input.GiveTouch(new Vector2(500, 300), TouchPhase.Ended);
            EngineLoop.Frame();
            Assert.False(scene.cutSceneDialugues[1].gameObject.activeSelf);
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Level_tuto");
            Assert.Equal(38, Application.loadedLevel);
        }
    }
}
