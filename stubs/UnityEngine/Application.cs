// Stand-in for the Unity engine: Application, with the run's folders, level loading and Quit.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string loadedName = "";

        public static string persistentDataPath { get { return RunPath("persistent"); } }
        public static string temporaryCachePath { get { return RunPath("cache"); } }
        public static string dataPath { get { return RunPath("data"); } }
        public static string streamingAssetsPath { get { return RunPath("StreamingAssets"); } }

        static string RunPath(string folder)
        {
            string path = Path.Combine(EngineLoop.RunFolder ?? Path.Combine(Path.GetTempPath(), "game-run"), folder);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static bool isEditor { get { return false; } }

        // A desktop player.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// Always English here, where Unity gives the language of the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        // What the machine has: a network interface up besides the loopback one.
        public static NetworkReachability internetReachability
        {
            get
            {
                foreach (System.Net.NetworkInformation.NetworkInterface n in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                    if (n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                        && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                        return NetworkReachability.ReachableViaLocalAreaNetwork;
                return NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// The link is only logged; Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }

        public static string loadedLevelName { get { return loadedName; } }
        public static int loadedLevel { get { return EngineLoop.SceneNames.IndexOf(loadedName); } }
        public static bool isLoadingLevel { get; private set; }

        internal static void ResetState()
        {
            loadedName = "";
            isLoadingLevel = false;
        }

        internal static void SetLoadedLevel(string name)
        {
            loadedName = name;
            isLoadingLevel = false;
        }

        // The level loads at the end of the frame, as in the engine.
        public static void LoadLevel(string name)
        {
            isLoadingLevel = true;
            EngineLoop.RequestLoadLevel(name);
        }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= EngineLoop.SceneNames.Count)
            {
                Debug.LogError("Level index " + index + " couldn't be loaded.");
                return;
            }
            LoadLevel(EngineLoop.SceneNames[index]);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            AsyncOperation op = new AsyncOperation();
            EngineLoop.pendingLevelOperation = op;
            return op;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return LoadLevelAsync(index >= 0 && index < EngineLoop.SceneNames.Count ? EngineLoop.SceneNames[index] : "");
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }
    }

    public class AsyncOperation : YieldInstruction, IEngineWait
    {
        bool isDoneField;

        public bool isDone { get { return isDoneField; } }
        public float progress { get { return isDoneField ? 1f : 0.9f; } }
        /// <summary>
        /// Ignored here: progress stays at 0.9 until the load, and the scene is shown even when
        /// this is false, where Unity holds the load at 0.9 until it is set to true.
        /// </summary>
        public bool allowSceneActivation { get; set; }
        public int priority { get; set; }

        internal void Complete() { isDoneField = true; }

        bool IEngineWait.KeepWaiting { get { return !isDoneField; } }
    }
}
