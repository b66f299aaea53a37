// Stand-in for the Unity engine, so that the game's scripts run without it: cameras, renderers,
// assets, audio, shaders, saved settings, logging and the serializer's attributes. Nothing is
// drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5;

        /// <summary>
        /// Width over height of the window; the start changes it.
        /// </summary>
        public float aspect = 16f / 9f;

        /// <summary>
        /// The first enabled camera on an active object.
        /// </summary>
        public static Camera main
        {
            get { return Engine.Active<Camera>().FirstOrDefault(c => c.enabled); }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Keeps what would play; the speaker is not rebuilt.
    /// </summary>
    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Every clip played at a point, with its volume, for the start to show.
        /// </summary>
        public static List<(string clip, float volume)> played = new List<(string clip, float volume)>();

        public AudioClip clip;
        public float time;
        public float volume = 1;

        double endsAt = -1;

        public bool isPlaying
        {
            get { return Time.now < endsAt; }
        }

        public void Play()
        {
            endsAt = Time.now + clip.length - time;
        }

        public void Stop()
        {
            endsAt = -1;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            played.Add((clip.name, volume));
        }
    }

    public static class Shader
    {
        static Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public static void SetGlobalColor(string name, Color value)
        {
            colors[name] = value;
        }

        /// <summary>
        /// For the start and the tests.
        /// </summary>
        public static Color GetGlobalColor(string name)
        {
            return colors[name];
        }
    }

    /// <summary>
    /// Settings kept as key=value lines in a file beside the program, so that they survive a
    /// restart.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if(values == null)
                {
                    values = new Dictionary<string, string>();
                    if(File.Exists(path))
                    {
                        foreach(string line in File.ReadAllLines(path).Where(l => l.Contains('=')))
                        {
                            values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.ContainsKey(key) ? float.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.ContainsKey(key) ? Values[key] : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        /// <summary>
        /// For the tests.
        /// </summary>
        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(path);
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
