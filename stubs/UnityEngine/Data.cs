// A plain stand-in for the Unity engine, written from the scripts' calls: scenes, the data folder,
// PlayerPrefs kept in a file there, JsonUtility (handed on to System.Text.Json) and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        /// <summary>The save folder; the host's --data setting points it anywhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "zombie-town");
                Directory.CreateDirectory(path);
                return path;
            }
            set => dataPath = value;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, float> prefs;
        static string loadedFrom;

        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, float> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != File)
                {
                    loadedFrom = File;
                    prefs = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, float>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, float>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Prefs.TryGetValue(key, out float v) ? v : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Prefs[key] = value;
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>The log goes to standard error, as a player's log goes beside its screen.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
        /// <summary>Draws in the editor's scene view only; a player shows nothing of it.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeIndex, name = Engine.activeName };
    }
}
