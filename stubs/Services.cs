// Stand-in for the Unity engine's services (UnityEngine): saves, randomness, resources, time, screen,
// application, input and the animator, as the game's scripts and the example use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>Host only: reads the saves, a line a key: name, int or string, value, split by tabs.</summary>
        public static void Load(string path)
        {
            values.Clear();
            if (File.Exists(path) == false) return;
            foreach (string[] parts in File.ReadAllLines(path).Select(line => line.Split('\t', 3)).Where(parts => parts.Length == 3))
            {
                if (parts[1] == "int") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else values[parts[0]] = parts[2];
            }
        }

        /// <summary>Host only: writes the saves in the form that Load reads.</summary>
        public static void Save(string path)
        {
            File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + (pair.Value is int ? "int" : "string") + "\t" + pair.Value));
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned, unlike Unity, whose float Range
            // can return max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object[]> folders = new Dictionary<string, Object[]>();

        /// <summary>Host only: the assets of a Resources folder.</summary>
        public static void Add(string path, Object[] assets)
        {
            folders[path] = assets;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return folders.TryGetValue(path, out Object[] assets) ? assets.OfType<T>().ToArray() : new T[0];
        }
    }

    public class Sprite : Object
    {
        public readonly Vector2 size;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector2(width, height);
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, List<Tuple<string, float>>> events = new Dictionary<string, List<Tuple<string, float>>>();

        /// <summary>Host only: playing the state calls the method on this object's scripts that many seconds later.</summary>
        public void AddEvent(string state, string method, float time)
        {
            if (events.ContainsKey(state) == false) events[state] = new List<Tuple<string, float>>();
            events[state].Add(Tuple.Create(method, time));
        }

        public void Play(string stateName)
        {
            if (events.TryGetValue(stateName, out List<Tuple<string, float>> stateEvents) == false) return;
            foreach (Tuple<string, float> animationEvent in stateEvents)
            {
                Engine.Schedule(this, animationEvent.Item2, () =>
                {
                    foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToList()) script.Call(animationEvent.Item1);
                });
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width, height;
        public static int sleepTimeout;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored in this stub; Unity also switches fullscreen
            // mode.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { Android }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>Host only: set once Quit is called; the run ends.</summary>
        public static bool isQuitting;

        /// <summary>The example stands in for the phone.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            // Only Korean is told apart: every other UI language reads as English here, whereas
            // Unity reports many languages.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English; }
        }

        public static void Quit()
        {
            // This stub only sets the flag, which the example's loop checks before reading the
            // next line; Unity's player quits the application.
            isQuitting = true;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool multiTouchEnabled;
        internal static KeyCode? released;

        /// <summary>Host only: the key counts as released during the next frame.</summary>
        public static void Release(KeyCode key)
        {
            released = key;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return released == key;
        }
    }
}
