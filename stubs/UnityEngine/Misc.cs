// Stand-in for the Unity engine's time, input, application, screen, scenes and JSON utility, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frames;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time => (float)now;

        // One fixed frame of 1/60 s, scaled.
        internal static void Advance()
        {
            // Unlike Unity, no clock is read, so game time runs exactly as fast as frames are
            // driven.
            frames++;
            deltaTime = timeScale / 60;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = 0;
            frames = 0;
            timeScale = 1;
            deltaTime = 0;
        }
    }

    public static class Input
    {
        static bool next, held, was;
        static Vector3 nextPosition;
        public static Vector3 mousePosition { get; private set; }

        // The player's mouse for the following frames.
        public static void SetMouse(bool pressed, Vector3 position)
        {
            next = pressed;
            nextPosition = position;
        }

        internal static void Advance()
        {
            was = held;
            held = next;
            mousePosition = nextPosition;
        }

        /// <summary>
        /// Only button 0 is handled; buttons 1 and 2 always read false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !was;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && was;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/game") : path;
            }
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit()
        {
        }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed list, unlike Unity, which reports the display's own modes.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static Resolution currentResolution { get; private set; } = resolutions[2];
        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
            fullScreen = fullscreen;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json with IncludeFields also writes public properties, unlike Unity's
        /// JsonUtility, which writes fields only.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        // Fields present in the JSON replace those of the object; the others stay.
        public static void FromJsonOverwrite(string json, object target)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                var f = target.GetType().GetField(p.Name);
                if (f != null && !f.IsStatic)
                    f.SetValue(target, p.Value.Deserialize(f.FieldType, options));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int active = -1, pending = -1;

        // The player registers its scenes in build order.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
                throw new ArgumentException("no scene with build index " + index);
            pending = index;
        }

        public static void LoadScene(string name)
        {
            // An unknown name gives index -1, so this throws ArgumentException, unlike Unity,
            // which logs an error.
            LoadScene(scenes.FindIndex(s => s.name == name));
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active < 0 ? "" : scenes[active].name, buildIndex = active };
        }

        internal static void LoadPending()
        {
            if (pending < 0)
                return;
            active = pending;
            pending = -1;
            Engine.Load(scenes[active].build);
        }

        internal static void Clear()
        {
            scenes.Clear();
            active = pending = -1;
        }
    }
}

namespace UnityEngine
{
    public sealed class HideInInspector : System.Attribute
    {
    }

    public sealed class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class ExecuteInEditMode : System.Attribute
    {
    }
}
