// Stand-in for the Unity engine: what the device would do. Input gives the touches and clicks handed to it (keys
// report nothing), the screen has one fixed size, SystemInfo gives a device id kept in the run's folders, Handheld and GUI draw nothing,
// Social reports no signed-in user.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // The device's input: what a run or test hands over (GiveTouch, GiveMouseButton) is there for the next frame and
    // gone the frame after, as a device's touches and clicks are; a mouse button stays held from its press to its
    // release. Keys and the accelerometer report nothing.
    public static class Input
    {
        static readonly System.Collections.Generic.List<Touch> given = new System.Collections.Generic.List<Touch>();
        static Touch[] current = new Touch[0];
        static readonly bool[] givenDown = new bool[3], givenUp = new bool[3], down = new bool[3], up = new bool[3], held = new bool[3];
        static Vector3 givenMouse, mouse;

        // A finger at a screen position in the given phase, for the next frame.
        public static void GiveTouch(Vector2 position, TouchPhase phase)
        {
            given.Add(new Touch { fingerId = given.Count, position = position, phase = phase, tapCount = 1 });
        }

        // A mouse button pressed (pressed true) or released at a screen position, for the next frame.
        public static void GiveMouseButton(int button, bool pressed, Vector3 position)
        {
            if (pressed) givenDown[button] = true; else givenUp[button] = true;
            givenMouse = position;
        }

        // At a frame's start: what was handed over becomes this frame's input; the last frame's goes.
        internal static void NextFrame()
        {
            current = given.ToArray();
            given.Clear();
            mouse = givenMouse;
            for (int b = 0; b < 3; b++)
            {
                down[b] = givenDown[b];
                up[b] = givenUp[b];
                held[b] = (held[b] || down[b]) && !up[b];
                givenDown[b] = givenUp[b] = false;
            }
        }

        internal static void Reset()
        {
            given.Clear();
            Array.Clear(givenDown, 0, 3);
            Array.Clear(givenUp, 0, 3);
            Array.Clear(held, 0, 3);
            givenMouse = Vector3.zero;
            NextFrame();
        }

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= current.Length) throw new ArgumentException("Index out of bounds.");
            return current[index];
        }
        public static Vector3 mousePosition { get { return mouse; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static bool multiTouchEnabled { get; set; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetMouseButton(int button) { return held[button] || down[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }

    public static class Screen
    {
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
        public static float dpi { get { return 326f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // A device id made once and kept in the run's folders, as a device keeps its own.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie " + path);
            return true;
        }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
        }

        public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full); }

        public static void Vibrate() { }
    }

    // Immediate-mode GUI: nothing is drawn and no button is ever pressed.
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static void Label(Rect position, string text) { }
        public static Color color { get; set; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        sealed class NoUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string id { get { return "0"; } }
            public string userName { get { return "Lerpz"; } }
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        static readonly ILocalUser user = new NoUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public static void ShowAchievementsUI() { }
        public static void ShowLeaderboardUI() { }
    }

    // Java classes: there is no Java machine here, so they fail as the engine does off a device.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("JNI: Unable to find the Java class '" + className + "': AndroidJavaObject is only supported on Android");
        }

        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { throw new Exception("JNI: not on Android"); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw new Exception("JNI: not on Android"); }
        public void CallStatic(string methodName, params object[] args) { throw new Exception("JNI: not on Android"); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw new Exception("JNI: not on Android"); }
        public FieldType Get<FieldType>(string fieldName) { throw new Exception("JNI: not on Android"); }
        public FieldType GetStatic<FieldType>(string fieldName) { throw new Exception("JNI: not on Android"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new Exception("JNI: Unable to find the Java class '" + className + "': AndroidJavaClass is only supported on Android");
        }
    }
}
