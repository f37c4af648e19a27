// Stand-in for the Unity engine's camera, renderers, animator, audio, particles, textures, input,
// application, logging, saved preferences and JSON parts. There is no renderer: what would be
// drawn is held as state, and what a player would hear or be shown is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        float WorldWidth => orthographicSize * 2 * Screen.width / Screen.height;

        /// <summary>
        /// Maps as an orthographic camera with no rotation, whereas Unity also applies the camera's
        /// rotation and perspective.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * WorldWidth, c.y + (p.y / Screen.height - 0.5f) * orthographicSize * 2, c.z + p.z);
        }

        /// <summary>
        /// Returns a Vector2 with no depth, unlike Unity, whose WorldToScreenPoint returns a
        /// Vector3.
        /// </summary>
        public Vector2 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector2(((p.x - c.x) / WorldWidth + 0.5f) * Screen.width, ((p.y - c.y) / (orthographicSize * 2) + 0.5f) * Screen.height);
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;
        /// <summary>A blank placeholder of that size in world units.</summary>
        public Sprite(string name, float width, float height) { this.name = name; bounds = new Bounds(Vector3.zero, new Vector3(width, height)); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipY;
        public Color color = Color.white;
        /// <summary>
        /// Centred on the transform's position and sized by lossy scale alone, so rotation and the
        /// sprite's pivot are ignored, whereas Unity's bounds enclose the rotated sprite.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, size = sprite == null ? Vector3.zero : sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)));
            }
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public float gravityModifier = 1;
        internal bool emitting = true;
        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Material material;
    }

    /// <summary>Plays blank clips by trigger; a clip's events call that method on the object's components.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        readonly Dictionary<int, (string name, float length, (float time, string method)[] events)> clips = new Dictionary<int, (string, float, (float, string)[])>();
        readonly HashSet<int> triggers = new HashSet<int>();
        (string name, float length, (float time, string method)[] events)? playing;
        float clipTime;
        /// <summary>The clip playing now, or the last one played.</summary>
        public string state { get; private set; }

        /// <summary>
        /// Unity's Animator has no such method; here a clip is registered under its trigger name
        /// with its event times and method names.
        /// </summary>
        public void AddClip(string trigger, float length, params (float time, string method)[] events) =>
            clips[StringToHash(trigger)] = (trigger, length, events);

        public static int StringToHash(string name) => name.Aggregate(17, (h, ch) => unchecked(h * 31 + ch));
        public void SetTrigger(int hash) => triggers.Add(hash);
        public void ResetTrigger(int hash) => triggers.Remove(hash);

        internal void Advance()
        {
            foreach (int t in triggers.Where(clips.ContainsKey).ToList())
            {
                triggers.Remove(t);
                playing = clips[t];
                state = playing.Value.name;
                clipTime = -1e-6f;
            }
            if (playing == null) return;
            var clip = playing.Value;
            float from = clipTime;
            clipTime += Time.deltaTime * speed;
            foreach (var e in clip.events.Where(e => e.time > from && e.time <= clipTime))
                foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
                    Engine.Send(b, e.method);
            if (clipTime >= clip.length) playing = null;
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        float startedAt;

        public bool isPlaying => playing && (loop || Time.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            Console.WriteLine("sound: play " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("sound: stop " + clip.name);
            playing = false;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = true) { this.width = width; this.height = height; }

        /// <summary>There is no renderer, so the screen reads as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>
        /// Encodes a blank image of the texture's size with BigGustave, whatever was read, whereas
        /// Unity encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var png = BigGustave.PngBuilder.Create(width, height, false);
            using (var stream = new MemoryStream())
            {
                png.Save(stream);
                return stream.ToArray();
            }
        }
    }

    public enum KeyCode { Escape, T }

    public static class Input
    {
        /// <summary>Set by the host for the frame: keys released, the touch and where it is.</summary>
        public static HashSet<KeyCode> keysReleased = new HashSet<KeyCode>();
        public static bool touching;
        public static Vector3 mousePosition;

        public static bool GetKeyUp(KeyCode key) => keysReleased.Contains(key);
        /// <summary>
        /// Only button 0 ever reads as held, whereas Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && touching;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// The working folder in this stub, whereas Unity gives a per-app folder that depends on
        /// the platform.
        /// </summary>
        public static string persistentDataPath = ".";
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        /// <summary>Draws only in the editor's scene view.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Saved in the data folder at every change, so they persist across launches.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Load().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Load().TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteAll() => File.Delete(FilePath);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Serializes public properties as well as fields, of any type, and skips private
        /// [SerializeField] fields, whereas Unity's JsonUtility writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        /// <summary>An empty text gives null; text that is not JSON throws ArgumentException.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
        }
    }
}
