// Unity engine stand-in: Application, Time, Screen, SystemInfo, Debug, PlayerPrefs, QualitySettings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { LandscapeLeft = 3 }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        internal static string s_dataPath = ".";
        internal static string s_persistentDataPath = ".";
        internal static string s_loadedLevelName = string.Empty;

        public static string dataPath { get { return s_dataPath; } }
        public static string persistentDataPath { get { return s_persistentDataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return s_loadedLevelName; } }
        public static bool isLoadingLevel { get { return Runtime.IsLoadingLevel; } }

        /// <summary>The player stand-in runs as an Android device.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>The player stand-in may set it; a device with Wi-Fi by default.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static AsyncOperation LoadLevelAsync(string name) { return Runtime.LoadLevel(name); }

        /// <summary>
        /// Only sets Runtime.QuitRequested in this stub, where Unity's Application.Quit shuts the
        /// player down.
        /// </summary>
        public static void Quit() { Runtime.QuitRequested = true; }
    }

    public static class Time
    {
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_lastReal;
        static double s_away;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float realtimeSinceStartup { get { return (float)(s_clock.Elapsed.TotalSeconds + s_away); } }

        /// <summary>Time the app spent in the background, which the real clock counts but no frame sees.</summary>
        internal static void AddTimeAway(float seconds)
        {
            s_away += seconds;
        }

        internal static void Reset()
        {
            time = 0f;
            frameCount = 0;
            s_lastReal = s_clock.Elapsed.TotalSeconds;
        }

        internal static void BeginFrame()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = (float)Math.Min(now - s_lastReal, maximumDeltaTime);
            s_lastReal = now;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 in this stub, where Unity reports the real screen or
        /// window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>Stable per device: kept in persistentDataPath, so a fresh data folder is a new device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }

        public static string deviceModel { get { return "Headless Player"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class QualitySettings
    {
        public static int currentLevel { get; private set; }
        /// <summary>
        /// Only records the index, and applyExpensiveChanges is ignored; Unity switches to that
        /// quality level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { currentLevel = index; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error in this stub instead of Unity's console and player log,
        /// and there are no overloads that take a context object.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    /// <summary>Key-value settings kept in a file in persistentDataPath; every write is saved at once.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_file;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
                        foreach (string key in data.Keys)
                        {
                            JsonData v = data[key];
                            s_values[key] = v.IsInt ? (object)(int)v : v.IsDouble ? (object)(float)(double)v : (string)v;
                        }
                    }
                }
                return s_values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void Save()
        {
            JsonData data = new JsonData();
            data.SetJsonType(JsonType.Object);
            foreach (KeyValuePair<string, object> kv in Values)
            {
                if (kv.Value is int i) data[kv.Key] = i;
                else if (kv.Value is float f) data[kv.Key] = (double)f;
                else data[kv.Key] = (string)kv.Value;
            }
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), data.ToJson());
        }
    }
}
