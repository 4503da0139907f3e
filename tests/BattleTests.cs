using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A level: its projection, its collision map and paths, its units, waves and end.
    public class BattleTests
    {
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
        }

        // A tap on the screen where a ground point is drawn comes back to that point, as
        // UnitCommander turns the level camera's ray into a ground position.
        [Fact]
        public void TapOnADrawnGroundPointFindsThatPoint()
        {
            GameRun.Boot();
            Camera camera = Camera.main;
            camera.transform.position = new Vector3(2f, -1f, -10f);

            foreach (Vector3 ground in new[] { new Vector3(0f, 0f, 0f), new Vector3(3.5f, 0f, -2f), new Vector3(-4f, 0f, 6.25f) })
            {
                Vector3 screen = IsoUtility.Vec3DToScreen(ground);
                Ray ray = camera.ScreenPointToRay(screen);
                Near(ground, IsoUtility.VecIsoTo3D(ray.origin, 0));
            }
            // A point in the air comes back from its iso position at its own height.
            Vector3 air = new Vector3(1f, 2.5f, -3f);
            Near(air, IsoUtility.VecIsoTo3D(IsoUtility.Vec3DToIso(air), air.y));
        }

        // The projection keeps lengths, as a camera view does, so ranges drawn on the level look
        // as long as they are.
        [Fact]
        public void ProjectionKeepsDistances()
        {
            GameRun.Boot();
            Vector3 a = new Vector3(1f, 0f, 2f), b = new Vector3(-3f, 1.5f, 4f);

            Assert.Equal((a - b).magnitude, (IsoUtility.Vec3DToIso(a) - IsoUtility.Vec3DToIso(b)).magnitude, 3);
            // Further along the ground is further from the camera.
            Assert.True(IsoUtility.Vec3DToIso(new Vector3(1f, 0f, 1f)).z > IsoUtility.Vec3DToIso(Vector3.zero).z);
            Assert.Equal(5f, IsoUtility.HoritalDistance(new Vector3(0f, 7f, 0f), new Vector3(3f, 0f, 4f)), 4);
        }

        // A drawn model stands where its unit is and faces the way its unit faces.
        [Fact]
        public void DrawnModelFollowsItsUnitOnTheIsoPlane()
        {
            GameRun.NewPlayer();
            GameObject model = UnitManager.GetModelPrefabeOfVisual(10100).gameObject;
            model.AddComponent<MeshRenderer>();
            GameObject unit = new GameObject("unit");
            IsoRenderer renderer = unit.AddComponent<IsoRenderer>();
            renderer.RenderPrefab = model.transform;
            renderer.CurColor = Color.red;

            unit.transform.position = new Vector3(2f, 0f, -1f);
            unit.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            EngineLoop.Frame();
            EngineLoop.Frame();

            Transform drawn = renderer.RenderObj;
            Near(IsoUtility.Vec3DToIso(unit.transform.position), drawn.position);
            Near(IsoUtility.Vec3DToIso(unit.transform.forward), drawn.rotation * Vector3.forward);
            Assert.Equal(Color.red, drawn.GetComponent<MeshRenderer>().material.color);

            renderer.enabled = false;
            Assert.False(drawn.gameObject.activeSelf);
            Object.Destroy(unit);
            EngineLoop.RunFrames(2);
            Assert.True(drawn == null);
        }

        // ---- A small level, laid out as its scene would lay it out ----

        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        // A script on its own object with its serialized fields filled as a scene gives them.
        static T SceneObject<T>(string name) where T : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T script = go.AddComponent<T>();
            Prefabs.FillSerializedFields(script);
            go.SetActive(true);
            return script;
        }

        static Transform Marker(Transform root, string name, Vector3 isoPosition)
        {
            Transform marker = new GameObject(name).transform;
            marker.parent = root;
            marker.position = isoPosition;
            return marker;
        }

        // The game as the world map leaves it when a newly installed player enters level 1 in its
        // first normal mode: the tables, units and models loaded by the preloader, which stays
        // across scenes, and the level chosen.
        internal static void EnterLevelOne()
        {
            GameRun.NewPlayer();
            InitLevelInfo.levelID = 1;
            InitLevelInfo.levelModel = LevelModelType.NormalMode0;
            WorldMapController.selectLevelConfig = ((LevelConfigTable)Configurations.Instance.GetTabelByTabelType(ConfigType.LevelConfig)).GetLevelConfigByLevelID(1);
        }

        // Ground positions of the level's markers (the scene places them on the iso plane).
        static readonly Vector3[] CreepPath = { new Vector3(-7f, 0f, 0f), new Vector3(-2f, 0f, 0f), new Vector3(4f, 0f, 0f) };
        static readonly Vector3 TangSengSpot = new Vector3(4.8f, 0f, 0f);
        internal static readonly Vector3 TowerSpot = new Vector3(-1f, 0f, 2f);
        static readonly Vector3 HeroSpot = new Vector3(1f, 0f, -2f);

        internal const string OneWave = "[{'Delay':1.0,'PathWaves':[{'PathID':0,'SubWaves':[{'Delay':0.0,'CreepType':30100,'Count':3,'interval':1.0,'randomRange':0.0}]}]}]";

        internal class Level
        {
            public GameManager game;
            public LevelManager level;
            public SpawnManager spawn;
            // The in-level UI, made from its prefab when the game starts.
            public InGameUIManager ui { get { return InGameUIManager.Instance; } }
        }

        // The level's scene: its camera, the level with its path, wave indicator and starting
        // units as markers, its waves and the game. The collision map is open to
        // layer 1 everywhere but the closed cells given (row * 72 + column).
        internal static Level LayOutLevel(string waves, bool withDefenders, params int[] closedCells)
        {
            // The level's scene replaces the one before it (the table check's), whose UI camera goes.
            Object.Destroy(GameObject.Find("Camera"));
            CameraControl camera = SceneObject<CameraControl>("IsoCamera");
            camera.tag = "MainCamera";
            camera.ShakeDummy.gameObject.AddComponent<Animation>();
            camera.transform.position = new Vector3(0f, 0f, -20f);

            Level scene = new Level();
            scene.level = SceneObject<LevelManager>("LevelManager");
            byte[] map = new byte[72 * 60];
            for (int i = 0; i < map.Length; i++) map[i] = 1;
            foreach (int cell in closedCells) map[cell] = 0;
            scene.level.CollisionMap = new TextAsset(map);
            Transform path = new GameObject("path0").transform;
            path.parent = scene.level.pathRoot;
            for (int i = 0; i < CreepPath.Length; i++) Marker(path, "p" + i, IsoUtility.Vec3DToIso(CreepPath[i]));
            Marker(scene.level.waveIndicatorRoot, "indicator0", IsoUtility.Vec3DToIso(CreepPath[0]));
            StartingUnit(scene.level, InitUnitInfo.InitUnitType.Tangsen, 10001, TangSengSpot);
            if (withDefenders)
            {
                StartingUnit(scene.level, InitUnitInfo.InitUnitType.Wukong, 10100, HeroSpot);
                StartingUnit(scene.level, InitUnitInfo.InitUnitType.Common, 20100, TowerSpot);
            }

            scene.spawn = SceneObject<SpawnManager>("SpawnManager");
            TextAsset waveFile = new TextAsset(System.Text.Encoding.UTF8.GetBytes(waves.Replace('\'', '"')));
            SetField(scene.spawn, "waveJsonFiles", new TextAsset[] { waveFile, waveFile, waveFile, waveFile, waveFile });
            scene.game = SceneObject<GameManager>("GameManager");
            SceneObject<UnitCommander>("UnitCommander");
            return scene;
        }

        internal static void StartingUnit(LevelManager level, InitUnitInfo.InitUnitType type, int unitID, Vector3 ground)
        {
            Transform marker = Marker(level.initialUnitsRoot, type.ToString(), IsoUtility.Vec3DToIso(ground));
            InitUnitInfo info = marker.gameObject.AddComponent<InitUnitInfo>();
            info.modeDisplayInfo = new ModeInitInfo[0];
            info.type = type;
            info.UnitID = unitID;
        }

        static int FramesUntil(System.Func<bool> condition, int limit)
        {
            for (int frame = 1; frame <= limit; frame++)
            {
                EngineLoop.Frame();
                if (condition()) return frame;
            }
            return -1;
        }

        static Unit[] Creeps()
        {
            return UnitManager.SearchUnit(Vector3.zero, 0, u => u is Creep);
        }

        // A wave comes down the path; the tower's archer (throwing stones) and the hero kill it
        // before it reaches Tang Seng, the lotuses it took fly back to him, and the game is won.
        [Fact]
        public void DefendedLevelClearsItsWaveAndIsWon()
        {
            EnterLevelOne();
            Level scene = LayOutLevel(OneWave, true);
            List<int> spawned = new List<int>();
            UnitManager.SpawnEvent += u => spawned.Add(u.TypeID);

            Assert.True(FramesUntil(() => Creeps().Length > 0, 90) > 0, "no creep spawned");
            Creep first = (Creep)Creeps()[0];
            Near(CreepPath[0], first.Position, 0.2f);
            Assert.True(FramesUntil(() => first.Position.x > -5f, 60) > 0, "the creep did not walk its path");

            Unit hero = scene.level.Wukong;
            bool heroAttacked = false;
            Assert.True(FramesUntil(() => { heroAttacked |= hero.LogicState == "skillCasting"; return scene.game.GameEnd; }, 30 * 40) > 0, "the game did not end");
            Assert.True(scene.game.Won);
            Assert.True(heroAttacked);
            Assert.Contains(20191, spawned);
            Assert.Equal(1, scene.spawn.waveIndex);
            Assert.Equal(3, scene.game.totalKillCount);
            Assert.Equal(60f, scene.level.TangShen.HP);
            Assert.Equal(2f, scene.level.TangShen.MP);
            Assert.Equal(5, scene.game.GamePoint);

            // The win panel shows the score: all five lotuses kept (x3) and no wave waited for (x3).
            EngineLoop.Frame();
            Assert.True(scene.ui.winPanel.gameObject.activeSelf);
            Assert.True(scene.game.totalScore > 0);
            Assert.Equal(((int)(scene.game.totalScore * 9)).ToString(), scene.ui.winPanel.scoreLabel.text);
        }

        // With nobody defending, the first creep carries Tang Seng's lotuses off the end of the
        // path and the others, free to attack him once he has none, kill him: the game is lost.
        [Fact]
        public void UndefendedLevelLosesItsLotusesAndIsLost()
        {
            EnterLevelOne();
            Level scene = LayOutLevel(OneWave, false);
            Unit tangSeng = null;

            Assert.True(FramesUntil(() => (tangSeng = scene.level.TangShen) != null && tangSeng.MP == 0f, 30 * 10) > 0, "no lotus was taken");
            Assert.True(FramesUntil(() => scene.game.GamePoint == 3, 30 * 15) > 0, "the lotuses were not carried off");
            Assert.True(FramesUntil(() => scene.game.GameEnd, 30 * 40) > 0, "the game did not end");
            Assert.False(scene.game.Won);
            Assert.True(tangSeng.HP <= 0f);
            Assert.Equal("death", tangSeng.Animation);
        }

        // A wave whose creep comes only after a long while (a wave starts at once on an empty
        // field, its sub-waves wait their own delay).
        internal const string WaveLater = "[{'Delay':0.0,'PathWaves':[{'PathID':0,'SubWaves':[{'Delay':1000.0,'CreepType':30100,'Count':1,'interval':1.0,'randomRange':0.0}]}]}]";

        // The collision map's cells (row * 72 + column, a quarter unit of the iso plane each)
        // under a ground segment, one cell wider on each side.
        static int[] CellsAlong(Vector3 a, Vector3 b)
        {
            HashSet<int> cells = new HashSet<int>();
            for (float t = 0f; t <= 1f; t += 0.01f)
            {
                Vector3 iso = IsoUtility.Vec3DToIso(Vector3.Lerp(a, b, t));
                int col = Mathf.FloorToInt((iso.x + 9f) / 0.25f), row = Mathf.FloorToInt((iso.y + 7.5f) / 0.25f);
                for (int dc = -1; dc <= 1; dc++)
                    for (int dr = -1; dr <= 1; dr++)
                        cells.Add((row + dr) * 72 + col + dc);
            }
            return new List<int>(cells).ToArray();
        }

        // The hero, ordered to a spot behind a wall of closed cells as a tap orders it, walks
        // round the wall and never stands on a closed cell.
        [Fact]
        public void HeroOrderedBehindAWallWalksRoundIt()
        {
            EnterLevelOne();
            Level scene = LayOutLevel(WaveLater, true, CellsAlong(new Vector3(-1f, 0f, -4f), new Vector3(3f, 0f, -4f)));
            EngineLoop.RunFrames(2);
            Unit hero = scene.level.Wukong;
            Vector3 target = new Vector3(1f, 0f, -6f);
            Assert.False(PathFind.IsPositionValide(new Vector2(1f, -4f), hero.NavMask));

            // A spot on a closed cell gives no way there: the hero stays.
            Vector3 start = hero.Position;
            hero.skillCaster.UseCmd(hero.skillCaster.GetMoveCmd(), new Vector3(1f, 0f, -4f));
            EngineLoop.RunFrames(15);
            Near(start, hero.Position);

            UnitCommander.Selection = hero;
            hero.skillCaster.UseCmd(hero.skillCaster.GetMoveCmd(), target);
            float walked = 0f;
            Vector3 last = hero.Position;
            int frames = FramesUntil(() =>
            {
                Assert.True(PathFind.IsPositionValide(new Vector2(hero.Position.x, hero.Position.z), hero.NavMask), "on a closed cell at " + hero.Position);
                walked += IsoUtility.HoritalDistance(last, hero.Position);
                last = hero.Position;
                return IsoUtility.HoritalDistance(hero.Position, target) < 0.05f;
            }, 30 * 10);

            Assert.True(frames > 0, "the hero did not arrive, it is at " + hero.Position);
            Assert.True(walked > 4.5f, "the hero went through the wall, walking " + walked);
            EngineLoop.Frame();
            Assert.Equal("idle", hero.Animation);
        }

        static Unit Spawn(int type, Vector3 position)
        {
            Unit unit = UnitManager.CreateUnit(type);
            unit.Position = position;
            return unit;
        }

        // A shot in a straight line hits the first unit of its target camp that comes within the
        // reach of its hit, not one that stands beside its line; a shot that hits nothing goes
        // once it has flown its range.
        [Fact]
        public void StraightShotHitsWhatIsInItsLine()
        {
            EnterLevelOne();
            LayOutLevel(WaveLater, false);
            EngineLoop.RunFrames(2);
            Unit inLine = Spawn(20111, new Vector3(0f, 0f, -3f));
            Unit beside = Spawn(20111, new Vector3(-1.5f, 0f, -1f));
            float full = inLine.HP;

            Unit shot = Spawn(20193, new Vector3(-3f, 0f, -3f));
            shot.props.SetProp(UnitProperty.TargetPos, new Vector3(3f, 0f, -3f));
            Assert.True(FramesUntil(() => shot.NeedDestroy(), 60) > 0, "the shot did not end");
            EngineLoop.Frame();
            Assert.Equal(full - 10f, inLine.HP);
            Assert.Equal(full, beside.HP);

            Unit miss = Spawn(20193, new Vector3(-3f, 0f, 3f));
            miss.props.SetProp(UnitProperty.TargetPos, new Vector3(-6f, 0f, 3f));
            int frames = FramesUntil(() => miss.NeedDestroy(), 60);
            Assert.InRange(frames, 20, 25);
            Assert.Equal(full - 10f, inLine.HP);
            Assert.Equal(full, beside.HP);
        }

        // A fallen hero lies with a bar filling over him for his recover time, then stands again
        // with his full HP.
        [Fact]
        public void FallenHeroComesBackAfterItsRecoverTime()
        {
            EnterLevelOne();
            Level scene = LayOutLevel(WaveLater, true);
            EngineLoop.RunFrames(2);
            Unit hero = scene.level.Wukong;
            Transform anchor = GameObject.Find("Anchor_BL").transform;

            hero.HP = 0f;
            EngineLoop.RunFrames(30 * 5);
            Assert.Equal("dying", hero.LogicState);
            Assert.Equal(1, anchor.childCount);
            Assert.InRange(anchor.GetChild(0).GetComponent<UISlider>().value, 0.45f, 0.55f);
            // The bar stands over the fallen hero as the level's camera shows him.
            Vector3 shown = IsoManager.Instance.IsoCamera.WorldToScreenPoint(Object.FindObjectOfType<HeroReviveFXCtrl>().transform.position) * (720f / Screen.height);
            Assert.Equal(new Vector3(shown.x, shown.y, 0f), anchor.GetChild(0).localPosition);

            Assert.True(FramesUntil(() => hero.LogicState == "idle", 30 * 6) > 0, "the hero did not come back");
            EngineLoop.Frame();
            Assert.Equal(300f, hero.HP);
            Assert.Equal(0, anchor.childCount);
        }

        // When the tower's archer falls, a gravestone with a filling bar stands in its place until
        // the tower's summon comes round again (its cooldown, 5 s), and a new archer comes.
        [Fact]
        public void TowerSummonsAgainAfterItsArcherFalls()
        {
            EnterLevelOne();
            LayOutLevel(WaveLater, true);
            Unit archer = null;
            Assert.True(FramesUntil(() => (archer = UnitManager.GetUnitByTypeID(20111)) != null, 30) > 0, "the tower summoned no archer");
            Transform anchor = GameObject.Find("Anchor_BL").transform;

            archer.HP = 0f;
            Assert.True(FramesUntil(() => UnitManager.GetUnitByTypeID(34200) != null, 30) > 0, "no gravestone");
            Assert.Null(UnitManager.GetUnitByTypeID(20111));
            Assert.Equal(1, anchor.childCount);

            int frames = FramesUntil(() => UnitManager.GetUnitByTypeID(20111) != null, 30 * 8);
            Assert.InRange(frames, 30 * 4, 30 * 6);
            EngineLoop.Frame();
            Assert.Null(UnitManager.GetUnitByTypeID(34200));
            Assert.Equal(0, anchor.childCount);
        }

        // A decimal buff changes a whole-number stat by whole numbers, and a buff ends on a unit
        // that nothing draws (no visual listens to its buffs).
        [Fact]
        public void BuffChangesAWholeNumberStatAndEndsWithNoVisualListening()
        {
            GameRun.NewPlayer();
            Props props = new Props();
            props.SetProp(UnitProperty.HP, 60, false);
            BuffResolver buffs = new BuffResolver(props);
            buffs.AddBuff(153, -1); // HP -3, once
            EngineLoop.Frame();

            buffs.Resolve();
            Assert.Equal(57, props.GetProp<int>(UnitProperty.HP, false));
            buffs.AddBuff(153, -1); // the first has ended, so this one applies anew
            buffs.Resolve();
            Assert.Equal(54, props.GetProp<int>(UnitProperty.HP, false));
        }
}
}
