/*
 * Runs the game's startup the way the program entry does and checks where it ends up, then checks
 * that the table-error scene's button asks the engine to quit. The first test reads the scene
 * order from the console lines the run prints.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        // The start's run on a first install, as the program runs it: the table check sends the game to
        // TableMD5ErrorScene, and the destroyed welcome screen's completion loads nothing after it.
        [Fact]
        public void FirstRunEndsInTheTableErrorScene()
        {
            GameRun.Boot();
            // Static singletons are reset and a new process begun, so Program.Run starts without
            // tables or temple data left by earlier tests.
            Configurations.ToNULL();
            TempleData.ToNULL();
            GameRun.NewProcess();
            TextWriter console = System.Console.Out;
            StringWriter log = new StringWriter();
            System.Console.SetOut(log);
            try { Start.Program.Run(600); }
            finally { System.Console.SetOut(console); }

            // Keeps only "[scene] " lines; Substring(8) drops that eight-character prefix and
            // TrimEnd drops a trailing carriage return, so "[scene] TableMD5ErrorScene\r" gives
            // "TableMD5ErrorScene".
            string[] scenes = log.ToString().Split('\n').Where(l => l.StartsWith("[scene] ")).Select(l => l.Substring(8).TrimEnd('\r')).ToArray();
            Assert.Contains("TableMD5ErrorScene", scenes);
            // SkipWhile keeps the first TableMD5ErrorScene entry and all later ones, and each must
            // be that same scene, so nothing loads after it.
            Assert.All(scenes.SkipWhile(s => s != "TableMD5ErrorScene"), s => Assert.Equal("TableMD5ErrorScene", s));
            Assert.Equal("TableMD5ErrorScene", Application.loadedLevelName);
        }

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
