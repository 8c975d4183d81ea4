// Stand-in for Unity's player services: Time, Input, Application, Screen, Debug, PlayerPrefs,
// WWW and the enums the scripts name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame advances time by a fixed 1/60 second scaled by timeScale, and unscaledTime
        /// by the same unscaled step. Unity measures the real frame time instead.
        /// </summary>
        internal const float Step = 1f / 60f;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        internal static void Advance()
        {
            deltaTime = Step * timeScale;
            time += deltaTime;
            unscaledTime += Step;
        }
    }

    public enum KeyCode { None, Escape, Home, Menu }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static bool buttonHeld, buttonDown, buttonUp;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static GameObject mouseTarget;

        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// The held mouse button counts as one touch here, unlike Unity, which counts real screen
        /// touches and reports none for the mouse.
        /// </summary>
        public static int touchCount => buttonHeld ? 1 : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Press(KeyCode key) => held.Add(key);
        internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        internal static void EndFrame() { up.Clear(); buttonDown = buttonUp = false; }

        // OnMouseDown to the enabled collider under the pointer nearest the camera, then
        // OnMouseDrag while held and OnMouseUp on release, to the same object.
        internal static void SendMouseEvents()
        {
            if (buttonDown)
            {
                var cam = Camera.main;
                mouseTarget = null;
                if (cam != null)
                {
                    Vector2 p = cam.ScreenToWorldPoint(pointer);
                    mouseTarget = Physics2D.Colliders().Where(c => c.gameObject.layer != 2 && c.OverlapPoint(p))
                        .OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
                }
                if (mouseTarget != null) Engine.SendMessage(mouseTarget, "OnMouseDown", null, false);
            }
            else if (buttonHeld && mouseTarget != null && !mouseTarget.destroyed)
                Engine.SendMessage(mouseTarget, "OnMouseDrag", null, false);
            if (buttonUp && mouseTarget != null)
            {
                if (!mouseTarget.destroyed) Engine.SendMessage(mouseTarget, "OnMouseUp", null, false);
                mouseTarget = null;
            }
        }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { English, Japanese, Chinese, ChineseTraditional }
    public enum FontStyle { Normal, Bold }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// The platform here, and the screen size below, are fixed values, unlike Unity, which
        /// reports the device it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName => Engine.loadedLevel;
        public static void LoadLevel(string name) => Engine.pendingLoad = name;
        public static void Quit() { Host.Report("[app] quit"); Host.quitRequested = true; }
        public static void OpenURL(string url) => Host.Report("[app] open url " + url);

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                if (lang.StartsWith("ja")) return SystemLanguage.Japanese;
                if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK")) return SystemLanguage.ChineseTraditional;
                if (lang.StartsWith("zh")) return SystemLanguage.Chinese;
                return SystemLanguage.English;
            }
        }
    }

    public static class Screen
    {
        public static int width => 1136;
        public static int height => 640;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Report(message?.ToString() ?? "Null");
        public static void LogError(object message) => Host.Report("[error] " + message);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    values = System.IO.File.Exists(File)
                        ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(p => p.Length == 2)
                            .ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }
        static string loadedFrom;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each SetInt rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }
}
