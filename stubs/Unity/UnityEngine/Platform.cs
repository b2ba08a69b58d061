// Stands in for Unity's Debug, Application, PlayerPrefs, SystemInfo, Screen and Input (an Android player).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }
    public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }

    public static class Debug
    {
        [ThreadStatic] static int depth;
        public static void Log(object message) => Write(LogType.Log, Str(message), null);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message), null);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Str(message), null);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message), null); }
        static string Str(object m) => m == null ? "Null" : m.ToString();

        static void Write(LogType type, string text, Exception e)
        {
            string tag = type == LogType.Log ? "[log] " : type == LogType.Warning ? "[warn] " : "[error] ";
            Console.Error.WriteLine(tag + (e != null ? e.ToString() : text));
            if (depth > 2) return;
            string stack = e?.StackTrace ?? "";
            depth++;
            try { Application.RaiseLog(text, stack, type); }
            finally { depth--; }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Platform, version and identifier are fixed values here, where Unity reports the real
        /// device and the settings of the built player.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static string version => "1.0.0";
        public static string identifier => "com.example.fruitgame";
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from the GAME_DATA_DIR environment variable or the working
                // directory and is created on each read, unlike Unity's fixed per-app folder on
                // the device.
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// No browser is opened; the URL is only written as a device line.
        /// </summary>
        public static void OpenURL(string url) => DeviceLog.Write("OpenURL " + url);
        internal static void RaiseLog(string text, string stack, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            if (EngineLoop.loopThread == null || Thread.CurrentThread == EngineLoop.loopThread) h(text, stack, type);
            else EngineLoop.Post(() => h(text, stack, type));
        }
    }

    // Kept as JSON in persistentDataPath/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        static JObject data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static JObject Data
        {
            get
            {
                var path = FilePath;
                if (data == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    try { data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject(); }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs unreadable: " + e.Message); data = new JObject(); }
                }
                return data;
            }
        }
        internal static void Unload() { data = null; }
        public static void SetInt(string key, int value) { Data[key] = new JValue(value); Save(); }
        public static void SetFloat(string key, float value) { Data[key] = new JValue((double)value); Save(); }
        public static void SetString(string key, string value) { Data[key] = new JValue(value ?? ""); Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Data[key] is JValue v && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data[key] is JValue v && v.Type == JTokenType.Float ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data[key] is JValue v && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save() => File.WriteAllText(FilePath, Data.ToString(Formatting.Indented));
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // The identifier is a random GUID kept in a file, so deleting the data folder
                // gives a new one, unlike Unity, which reads it from the device.
                var path = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(path)) { var id = File.ReadAllText(path).Trim(); if (id.Length > 0) return id; }
                var nid = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, nid);
                return nid;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 720 by 1280 whatever the host, where Unity reports the real
        /// display.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    // Mouse button 0 and position; the host feeds it with SetMouse. Down/Up hold for the one frame after a change.
    public static class Input
    {
        struct Ev { public Vector3 pos; public bool pressed; }
        static readonly Queue<Ev> events = new Queue<Ev>();
        static bool pressed, down, up;
        public static Vector3 mousePosition { get; private set; }
        public static void SetMouse(Vector3 screenPos, bool pressed) { lock (events) events.Enqueue(new Ev { pos = screenPos, pressed = pressed }); }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        internal static void NextFrame()
        {
            down = up = false;
            lock (events)
                while (events.Count > 0)
                {
                    var e = events.Peek();
                    events.Dequeue();
                    mousePosition = e.pos;
                    if (e.pressed == pressed) continue;
                    pressed = e.pressed;
                    if (pressed) down = true; else up = true;
                    break;
                }
        }
        internal static void ResetState() { lock (events) events.Clear(); pressed = down = up = false; mousePosition = Vector3.zero; }
    }
}
