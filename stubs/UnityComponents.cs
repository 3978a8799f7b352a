// Stand-in for the Unity engine (namespace UnityEngine): its components and assets, input, time,
// screen, application, saved settings and the small helpers this game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>
        /// Seconds of sound in a WAV file: the data chunk's size over the header's bytes a second.
        /// </summary>
        internal static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (System.Text.Encoding.ASCII.GetString(wav, i, 4) == "data")
                {
                    return (float)BitConverter.ToInt32(wav, i + 4) / byteRate;
                }
            }
            return 0;
        }
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        Material own;

        /// <summary>
        /// The renderer's own copy of its material.
        /// </summary>
        public Material material
        {
            get { return own ?? (own = new Material()); }
            set { own = value == null ? null : new Material(value); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;

        /// <summary>
        /// The enabled camera on an object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }
    }

    public class AudioSource : Behaviour
    {
        float playingUntil;
        /// <summary>
        /// Never read here, while Unity scales the source's sound by it.
        /// </summary>
        public float volume = 1;

        public bool isPlaying
        {
            get { return Engine.time < playingUntil; }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                return;
            }
            Console.WriteLine("sound: " + clip.name);
            playingUntil = Math.Max(playingUntil, Engine.time + clip.length);
        }

        public void Stop()
        {
            playingUntil = 0;
        }
    }

    public class ParticleSystem : Component
    {
        bool looping = true;
        float stoppedAt;
        public float duration = 5;

        public bool loop
        {
            get { return looping; }
            set
            {
                if (looping && !value)
                {
                    stoppedAt = Engine.time;
                }
                looping = value;
            }
        }

        /// <summary>
        /// Alive while it loops, and for its duration after looping stops.
        /// </summary>
        public bool IsAlive()
        {
            return looping || Engine.time < stoppedAt + duration;
        }
    }

    public enum KeyCode
    {
        A = 97,
        D = 100,
        W = 119,
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/30 s here, so every frame lasts the same. In Unity it is the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime
        {
            get { return 1f / 30; }
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
    }

    public static class Screen
    {
        public static int width = 1334;
        public static int height = 750;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
    }

    public static class Application
    {
        public static string version = "1.0.0";
        /// <summary>
        /// Never read here; frame length comes from Time.deltaTime alone. In Unity it sets the
        /// frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate;

        /// <summary>
        /// Sends OnApplicationQuit to every behaviour and lets the host end.
        /// </summary>
        public static void Quit()
        {
            foreach (var b in Engine.Live())
            {
                Engine.Send(b, "OnApplicationQuit");
            }
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Kept in the text file that PLAYERPREFS names, else PlayerPrefs.txt, a key and its value a
    /// line.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> prefs;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
        }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('\t')))
                        {
                            prefs[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                        }
                    }
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Prefs.TryGetValue(key, out var value) && int.TryParse(value, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Prefs.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        /// <summary>
        /// Rewrites the whole file on every set. Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit writes them out.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(FilePath, Prefs.Select(kv => kv.Key + "\t" + kv.Value));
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
            Console.WriteLine("error: " + message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Abs(float value)
        {
            return Math.Abs(value);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        /// <summary>
        /// Degrees about z, then x, then y, as Unity turns.
        /// </summary>
        public static Quaternion Euler(Vector3 euler)
        {
            return Axis(0, 1, 0, euler.y) * Axis(1, 0, 0, euler.x) * Axis(0, 0, 1, euler.z);
        }

        static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        internal Quaternion Conjugate()
        {
            return new Quaternion(-x, -y, -z, w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }

        public static Color Lerp(Color from, Color to, float t)
        {
            return new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
        }
    }
}
