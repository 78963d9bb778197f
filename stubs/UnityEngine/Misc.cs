// Stand-in for Unity: time, logging, application, screen, settings, PlayerPrefs, camera, assets, audio, colliders, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fixed frames of 1/60 s game time; deltaTime is that step times timeScale.
    /// </summary>
    public static class Time
    {
        internal static double now;

        public static float timeScale { get; set; } = 1;

        public static float time
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            // Always one 1/60 s step times timeScale, where Unity measures the real length of the
            // last frame.
            get { return Host.Step * timeScale; }
        }

        public static float smoothDeltaTime
        {
            get { return Host.Step * timeScale; }
        }
    }

    /// <summary>
    /// Prints to the console and keeps each line in Host.log.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // The prefix puts "ERROR: " into the printed line and into Host.log, text Unity does
            // not add to the message.
            Write("ERROR: " + message);
        }

        private static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Host.log.Add(line);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Both paths are the relative folder "save" and can be set, unlike Unity's read-only
        /// platform folders.
        /// </summary>
        public static string dataPath { get; set; } = "save";
        public static string persistentDataPath { get; set; } = "save";
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            // Only logs the address, where Unity opens it.
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            Host.quit = true;
        }

        /// <summary>
        /// Nothing is drawn, so the screenshot is a blank 1x1 PNG.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        }
    }

    [Serializable]
    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>
    /// A fixed list of resolutions, ascending; the current one is the largest. SetResolution changes nothing.
    /// </summary>
    public static class Screen
    {
        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 },
                    new Resolution { width = 1920, height = 1080 } };
            }
        }

        public static Resolution currentResolution
        {
            get { return resolutions.Last(); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
        }
    }

    public static class QualitySettings
    {
        private static int level = 5;

        public static string[] names
        {
            get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }

    /// <summary>
    /// Kept in a file in persistentDataPath, read on first use and written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, JsonElement> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static void Save()
        {
            // Unsaved changes are lost when Host.Reset drops the cache, whereas Unity also writes
            // them when the application quits.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>
    /// Camera.main is the first active camera on an object tagged "MainCamera".
    /// </summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                return Host.Hierarchy().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>
    /// A blank texture: a name and a size.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are dropped, where Unity's sprite keeps them.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Length, channels, frequency and stream are dropped, so the clip has only its name.
            return new AudioClip { name = name };
        }
    }

    /// <summary>
    /// Keeps its state; no sound is made.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Stays true until Stop, even with no clip, whereas Unity's turns false when playback
            // ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    /// <summary>
    /// AddComponent adds the required component first when the object lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Only the namespace is used.
    /// </summary>
    internal static class Assert
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Marks a blurred camera; nothing is drawn.
    /// </summary>
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
    }
}
