// Stand-in for Unity's Time, Debug, Input, Application, Screen, SystemInfo, PlayerPrefs and GUI (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        // Game time: the host's frames drive it, not the wall clock.
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Debug
    {
        // The Player is a release build.
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97, S = 115 }

    // The host sets this state before a frame; the game reads it during the frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>Host: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>Host: the touch (mouse button 0) for the next frame: its screen position and whether it is pressed.</summary>
        public static void SetTouch(Vector3 position, bool pressed)
        {
            mousePosition = position;
            if (pressed != mouseHeld) { if (pressed) mouseDown = true; else mouseUp = true; }
            mouseHeld = pressed;
        }

        internal static void EndFrame() { keysDown.Clear(); mouseDown = mouseUp = false; }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool runInBackground;
        public static int targetFrameRate = -1;
        public static bool isWebPlayer { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        // MELMEREN_DATA_DIR names the user's folder (tests keep theirs apart); otherwise a folder under the user's local data.
        internal static string DataDir
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("MELMEREN_DATA_DIR");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MelmeRen");
                Directory.CreateDirectory(d);
                return d;
            }
        }

        public static string persistentDataPath { get { return DataDir; } }
        public static string temporaryCachePath { get { return Directory.CreateDirectory(Path.Combine(DataDir, "cache")).FullName; } }

        internal static string RepoRoot
        {
            get
            {
                foreach (var a in typeof(Application).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
                    if (a.Key == "RepoRoot") return Path.GetFullPath(a.Value);
                return Directory.GetCurrentDirectory();
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void ExternalEval(string script) { Debug.Log("ExternalEval: " + script); }
        public static void Quit() { SceneStandIn.QuitRequested = true; }
        public static void LoadLevel(string name) { SceneStandIn.levelToLoad = name; }

        // The screenshot is the screen as text.
        public static void CaptureScreenshot(string filename) { File.WriteAllText(Path.Combine(DataDir, filename), SceneStandIn.ScreenText()); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        // One id per user's folder, kept there, like a device's.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.DataDir, "device-id");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
    }

    // Kept in prefs.json in the user's folder, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs;
        static string prefsDir;

        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (prefs != null && prefsDir == Application.DataDir) return prefs;
                prefsDir = Application.DataDir;
                string f = Path.Combine(Application.DataDir, "prefs.json");
                prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f)) : new Dictionary<string, JsonElement>();
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(Path.Combine(Application.DataDir, "prefs.json"), JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    // Immediate-mode GUI: the button whose text the host clicked answers true in the next OnGUI pass; the last pass's
    // labels show on the screen.
    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        internal static readonly List<string> labels = new List<string>();

        /// <summary>Host: the text of the button clicked for the next OnGUI pass; null once a button answered.</summary>
        public static string clicked;

        public static bool Button(Rect position, string text)
        {
            if (text != clicked) return false;
            clicked = null;
            return true;
        }

        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}
