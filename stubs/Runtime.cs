// Stand-in for the Unity engine's services: time, input, saved settings, resources, JSON,
// application, log, the local leaderboard and a plain top-down camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Keys by name ("up", "mouse 0"); the host presses and releases them between frames.</summary>
    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }
        public static void Press(string key) => down.Add(key);
        public static void Release(string key) => up.Add(key);
        public static bool GetKeyDown(string key) => down.Contains(key);
        public static bool GetKeyUp(string key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse " + button);
        internal static void EndFrame() { down.Clear(); up.Clear(); }
    }

    /// <summary>Saved ints, kept as key=value lines in a file: PLAYERPREFS_PATH, or FilePath when set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string file;

        public static string FilePath
        {
            get => file ??= Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AreaFill", "PlayerPrefs.txt");
            set { file = value; values = null; }
        }

        static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            // The whole file is rewritten on every call; Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Files under the Resources folder: RESOURCES_PATH, else the nearest "Resources" above the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var root = Environment.GetEnvironmentVariable("RESOURCES_PATH");
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); root == null && dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "Resources")))
                    root = Path.Combine(dir.FullName, "Resources");
            var folder = Path.GetDirectoryName(Path.Combine(root ?? ".", path));
            if (!Directory.Exists(folder)) return null;
            var file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            // Any file that matches is read as a TextAsset holding its text; Unity loads the asset
            // type that fits the file.
            return file == null ? null : new TextAsset(File.ReadAllText(file));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields reads only public fields and matches names
        /// case-sensitively; Unity also fills private fields marked SerializeField.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    public static class Application
    {
        /// <summary>Raised by Quit; the host ends on it.</summary>
        public static event Action quitting;
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
        public static void Quit() { Debug.Log("Application quit"); quitting?.Invoke(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Social
    {
        static readonly SocialPlatforms.Local platform = new SocialPlatforms.Local();
        public static void ReportScore(long score, string board, Action<bool> callback) => platform.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => platform.ShowLeaderboardUI();
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct Plane
    {
        Vector3 normal;
        float distance;
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = along == 0 ? 0 : -(Vector3.Dot(ray.origin, normal) + distance) / along;
            return along != 0 && enter > 0;
        }
    }

    /// <summary>A plain top-down view: the 64x48 board fills the screen, ten pixels a unit.</summary>
    public class Camera : Behaviour
    {
        const float PixelsPerUnit = 10;

        public static Camera main
        {
            get
            {
                // The camera is taken even when it is disabled; Unity's Camera.main returns the
                // first enabled camera tagged MainCamera.
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x / PixelsPerUnit, 100, p.y / PixelsPerUnit), -Vector3.up);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x * PixelsPerUnit, p.z * PixelsPerUnit, 100 - p.y);
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>A local board: the best score reported under each leaderboard id, kept with the saved settings.</summary>
    public class Local
    {
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (score > PlayerPrefs.GetInt("Leaderboard " + board, 0))
                PlayerPrefs.SetInt("Leaderboard " + board, (int)score);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            var path = PlayerPrefs.FilePath;
            var lines = File.Exists(path) ? File.ReadAllLines(path).Where(l => l.StartsWith("Leaderboard ")).ToArray() : new string[0];
            Debug.Log(lines.Length == 0 ? "Leaderboard: no scores yet" : string.Join(Environment.NewLine, lines));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pending;
        internal static string activeScene;

        /// <summary>The host registers what each scene holds; the builder runs when the scene loads.</summary>
        public static void AddSceneBuilder(string name, Action build) => builders[name] = build;

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string name) => pending = name;

        public static string ActiveSceneName => activeScene;
    }
}
