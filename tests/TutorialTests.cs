using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The tutorial: TutorialManager, which the welcome screen's start button starts, runs its steps (the
    // TutorialActionViews under its step list, in order), each shown until the player's tap ends it, and keeps the
    // checkpoint in the save's task table.
    public class TutorialTests
    {
        const string TapClose = "Tutorial_Action_Tap_Close";
        const string EndMark = "Tutorial_Action_EndTuto_Mark";
        const string End = "Tutorial_Action_Tap_Confirm_EndTuto";

        static TutorialActionView Step(Transform list, string key, string next, string save)
        {
            GameObject view = new GameObject(key);
            view.SetActive(false);
            view.transform.parent = list;
            TutorialActionView step = view.AddComponent<TutorialActionView>();
            step.actionKey = key;
            step.nextActionKey = next;
            step.saveActionKey = save;
            GameObject button = new GameObject("Button", typeof(BoxCollider));
            button.transform.parent = view.transform;
            TutorialActionView.PositionGroup place = new TutorialActionView.PositionGroup();
            place.button = button;
            step.positionGroups = new[] { place };
            return step;
        }

        // The welcome scene's TutorialManager with the given steps (key, next key, checkpoint to save; the first is the
        // tutorial's first, the last its last).
        static TutorialManager SceneTutorial(params string[] steps)
        {
            GameObject root = new GameObject("TutorialManager");
            root.SetActive(false);
            TutorialManager tutorial = root.AddComponent<TutorialManager>();
            tutorial.tutorialActionViewsParentNode = new GameObject("TutorialActionViews").transform;
            tutorial.tutorialActionViewsParentNode.parent = root.transform;
            for (int i = 0; i < steps.Length; i += 3) Step(tutorial.tutorialActionViewsParentNode, steps[i], steps[i + 1], steps[i + 2]);
            tutorial.firstActionKey = steps[0];
            tutorial.lastActionKey = steps[steps.Length - 3];
            tutorial.presetMask = new GameObject("Mask", typeof(BoxCollider));
            tutorial.presetMask.transform.parent = root.transform;
            root.SetActive(true);
            return tutorial;
        }

        // The tutorial's last steps: tapping the close button (its checkpoint is the end mark), the end mark shown on the
        // world map, and the end.
        static TutorialManager WelcomeSceneTutorial()
        {
            return SceneTutorial(TapClose, EndMark, EndMark, EndMark, End, string.Empty, End, string.Empty, string.Empty);
        }

        // A launch (the update scene caching the package's bundles) to the welcome screen, its tutorial in the scene, and the player tapping start once it shows.
        static TutorialManager LaunchAndTapStart()
        {
            GameRun.NewProcess();
            PlayerPrefs.SetString("ServerUrl", GameServer.GameServerStub.Start(Application.streamingAssetsPath + "/Android.zip"));
            Application.LoadLevel(Start.Scenes.First);
            GameRun.RunFramesUntil(() => Application.loadedLevelName == "Welcome");
            TutorialManager tutorial = WelcomeSceneTutorial();
            EngineLoop.RunFrames(11);
            WelcomeController welcome = Object.FindObjectOfType<WelcomeController>();
            Assert.True(UICamera.Tap(welcome.startButton));
            EngineLoop.Frame();
            return tutorial;
        }

        static string SavedCheckpoint()
        {
            DataBaseManager.instance.OpenDB();
            string saved = DataBaseManager.instance.SelectTaskTable(0);
            DataBaseManager.instance.CloseDB();
            return saved;
        }

        static GameObject View(TutorialManager tutorial, string key)
        {
            return tutorial.tutorialActionViewDic[key].gameObject;
        }

        // Past the close step (the loading done behind the table check), the end mark waits for the world map, where it shows the closing tip over it; the player
        // closes the tip and taps the mark: the starter potions and bombs are saved and the tutorial ends at its last step.
        [Fact]
        public void TutorialEndsOnTheWorldMapWithItsStarterItemsSaved()
        {
            GameRun.Boot();
            Configurations.ToNULL();
            TutorialManager tutorial = LaunchAndTapStart();
            // The welcome screen is kept across the table check, so the loading's end sets the player's data up.
            Object.DontDestroyOnLoad(Object.FindObjectOfType<WelcomeController>().transform.parent.gameObject);
            GameRun.RunFramesUntil(() => PreLoader.instance.allConfigs.ContainsKey(ConfigType.ChestTable));
            GameRun.CompleteLoading();
            Assert.True(UICamera.Tap(View(tutorial, TapClose).transform.Find("Button").gameObject));
            GameRun.RunFramesUntil(() => tutorial.currentActionKey == EndMark);

            GameRun.LoadScene("WorldMap");
            GameRun.RunFramesUntil(() => View(tutorial, EndMark).activeSelf);
            TutorialItemTipUIController tip = Object.FindObjectOfType<TutorialItemTipUIController>();
            GameObject[] tips = (GameObject[])GameRun.Field(tip, "tipNodes");
            Assert.True(tips[(int)TutorilTipType.End].activeSelf);
            Assert.False(tips[(int)TutorilTipType.Key].activeSelf);
            Assert.True(UICamera.Tap((GameObject)GameRun.Field(tip, "gobj_ButtonOK")));
            Assert.Empty(PopupLayer.Instance.modelViewList);
            EngineLoop.Frame();

            Assert.True(UICamera.Tap(View(tutorial, EndMark).transform.Find("Button").gameObject));
            GameRun.RunFramesUntil(TutorialManager.IsCompleteAllTutorial);
            Assert.Equal(End, SavedCheckpoint());
            Assert.Equal(3, LuckyDrawTests.SavedPotion(2001));
            Assert.Equal(5, LuckyDrawTests.SavedPotion(1001));
            Assert.Equal(5, PrayerAndBombsTests.SavedBombs(11100));
            Assert.Equal(2, PrayerAndBombsTests.SavedBombs(11400));
        }

        // The tutorial's first step, its goal told in the tutorial's level (Level_tuto, where the cut scene goes on to): once
        // the level shows, its view comes up with the level's pause button turned off and the hero skills hidden.
        [Fact]
        public void TheFirstStepInTheTutorialsLevelTurnsOffPauseAndHidesTheSkills()
        {
            GameRun.NewPlayer();
            TutorialManager tutorial = SceneTutorial("Tutorial_Action_Dialogue_introGoal", "Tutorial_Action_Tap_1stwave", string.Empty,
                "Tutorial_Action_Tap_1stwave", string.Empty, string.Empty);
            tutorial.Init(); // as the welcome screen's start button starts it

            Application.LoadLevel(38);
            EngineLoop.Frame();
            Assert.Equal("Level_tuto", Application.loadedLevelName);
            InitLevelInfo.levelID = 0;
            InitLevelInfo.levelModel = LevelModelType.NormalMode0;
            BattleTests.Level scene = BattleTests.LayOutLevel(BattleTests.WaveLater, true);
            GameRun.RunFramesUntil(() => View(tutorial, tutorial.firstActionKey).activeSelf);

            Assert.False(scene.ui.transform.Find("PauseButton").GetComponent<UIButton>().isEnabled);
            Assert.False(scene.ui.transform.Find("HeroSkills").gameObject.activeSelf);
            Assert.False(tutorial.presetMask.activeSelf);
        }

        // The first step shows once start is tapped; the player's tap on its button ends it: its checkpoint is saved,
        // the next step runs and the first step's view goes. The next launch resumes at the checkpoint.
        [Fact]
        public void StepEndsOnThePlayersTapAndTheNextLaunchResumesAtItsCheckpoint()
        {
            GameRun.Boot();
            TutorialManager tutorial = LaunchAndTapStart();
            Assert.Equal(TapClose, tutorial.currentActionKey);
            Assert.True(View(tutorial, TapClose).activeSelf);
            Assert.False(tutorial.presetMask.activeSelf);
            Assert.True(string.IsNullOrEmpty(SavedCheckpoint()));

            // The welcome screen goes on to load the tables (and the table check): the tutorial stays.
            EngineLoop.RunFrames(5);
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
            Assert.True(UICamera.Tap(View(tutorial, TapClose).transform.Find("Button").gameObject));
            EngineLoop.RunFrames(3);

            Assert.Equal(EndMark, tutorial.currentActionKey);
            Assert.Equal(EndMark, SavedCheckpoint());
            Assert.False(View(tutorial, TapClose).activeSelf);
            Assert.Equal(1, tutorial.GetCurrentTutorialProcessByActionKey(TapClose));
            Assert.False(TutorialManager.IsCompleteAllTutorial());

            Start.Scenes.Boot(EngineLoop.RunFolder); // the same device, launched again
            TutorialManager resumed = LaunchAndTapStart();
            Assert.Equal(EndMark, resumed.currentActionKey);
            Assert.False(View(resumed, TapClose).activeSelf);
            Assert.False(View(resumed, EndMark).activeSelf); // the end mark waits for the world map
        }
    }
}
