// Stand-in for the Unity engine's services and components (UnityEngine): Time, Input, Application,
// Screen, PlayerPrefs, Debug, Gizmos, the inspector attributes, physics (Rigidbody, colliders and a
// plain physics step), renderers, materials and textures, Camera, TextMesh, audio, particles and
// Animation. Nothing is drawn or heard: what the host would show is reported through Player.Output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { D, M, R, T, Escape }
    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }
    public enum ForceMode { Force, Acceleration, Impulse }
    public enum RigidbodyInterpolation { Interpolate }
    public enum TextureFormat { RGB24 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }

    public static class Time
    {
        public static float time, deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount;

        internal static void Reset()
        {
            time = deltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>Fed by the host: a key or the pointer is pressed for the next frames until released.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static bool s_mouse, s_mouseDown, s_mouseUp;

        public static Vector3 mousePosition;

        internal static void Reset()
        {
            s_held.Clear(); s_down.Clear(); s_up.Clear();
            s_mouse = s_mouseDown = s_mouseUp = false;
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_held.Add(key)) s_down.Add(key);
            if (!pressed && s_held.Remove(key)) s_up.Add(key);
        }

        public static void SetMouse(bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (pressed && !s_mouse) s_mouseDown = true;
            if (!pressed && s_mouse) s_mouseUp = true;
            s_mouse = pressed;
        }

        internal static void EndFrame()
        {
            s_down.Clear(); s_up.Clear();
            s_mouseDown = s_mouseUp = false;
        }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        /// <summary>
        /// Only button 0 is ever pressed in this stub, so buttons 1 and 2 always read false, unlike
        /// Unity, which tracks the right and middle buttons as well.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
    }

    public static class Application
    {
        /// <summary>Settable by the host; Android by default.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "RocketGame");

        /// <summary>
        /// Nothing is opened here; the address is only reported, where Unity would hand it to the
        /// system browser.
        /// </summary>
        public static void OpenURL(string url) { Player.Report("url: " + url); }

        /// <summary>
        /// Quit only reports and raises a flag for the host, and the frame goes on running, whereas
        /// Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            Player.Report("quit");
            Player.QuitRequested = true;
        }
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that the host may overwrite; Unity reads the real display instead.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    /// <summary>Kept in a plain file, PlayerPrefs.txt, under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_path;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_values == null || s_path != path)
                {
                    s_path = path;
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return s_values;
            }
        }

        static void Set(string key, string value)
        {
            // Every set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save or quitting.
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(s_path, Values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0)
        {
            float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
    }

    public static class Debug
    {
        /// <summary>
        /// Log prints only when Player.Verbose is set, unlike Unity, which always logs; errors are
        /// always printed and counted.
        /// </summary>
        public static void Log(object message) { if (Player.Verbose) Console.Error.WriteLine("log: " + message); }
        public static void LogError(object message)
        {
            Player.ErrorCount++;
            Console.Error.WriteLine("error: " + message);
        }
        public static void LogException(Exception e) { LogError(e); }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing here, where Unity draws the sphere in the scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // ---------------------------------------------------------------- physics

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;
        public RigidbodyInterpolation interpolation;
        [NonSerialized] Vector3 m_force, m_torque;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) m_force += force / mass;
            else if (mode == ForceMode.Acceleration) m_force += force;
            else velocity += force / mass;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) m_torque += torque / mass;
            else if (mode == ForceMode.Acceleration) m_torque += torque;
            else angularVelocity += torque / mass;
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                m_force = m_torque = Vector3.zero;
                return;
            }
            velocity += (m_force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity += m_torque * dt;
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            m_force = m_torque = Vector3.zero;
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds { get { return Renderer.BoxBounds(transform, Vector3.zero, Vector3.one); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return Renderer.BoxBounds(transform, center, size); } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        /// <summary>Moves every body, then sends OnTriggerEnter to both sides of each new trigger overlap.</summary>
        internal static void Step(float dt, List<GameObject> active)
        {
            foreach (Rigidbody rb in active.SelectMany(g => g.m_components).OfType<Rigidbody>().ToList()) rb.Step(dt);
            List<Collider> colliders = active.SelectMany(g => g.m_components).OfType<Collider>().ToList();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            // Triggers fire here without either side needing a Rigidbody, whereas Unity sends
            // trigger messages only when one of the pair has one. Only OnTriggerEnter is sent,
            // never Stay or Exit, and solid colliders never push bodies apart.
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders)
                {
                    if (other.gameObject == trigger.gameObject || !trigger.bounds.Intersects(other.bounds)) continue;
                    touching.Add((trigger, other));
                    if (s_touching.Contains((trigger, other))) continue;
                    foreach (Behaviour b in trigger.gameObject.m_components.OfType<Behaviour>().ToList()) Player.Send(b, "OnTriggerEnter", other);
                    foreach (Behaviour b in other.gameObject.m_components.OfType<Behaviour>().ToList()) Player.Send(b, "OnTriggerEnter", trigger);
                }
            }
            s_touching = touching;
        }
    }

    // ---------------------------------------------------------------- rendering

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { name = "Material"; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Sprite : Object { }

    public abstract class Renderer : Component
    {
        public Material[] sharedMaterials = { new Material() };
        [NonSerialized] bool m_instanced;

        /// <summary>A unit box at the renderer's transform.</summary>
        public Bounds bounds { get { return BoxBounds(transform, Vector3.zero, Vector3.one); } }

        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 half = Vector3.Scale(t.lossyScale, size) * 0.5f;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
            Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }

        public Material sharedMaterial
        {
            set { sharedMaterials = new[] { value }; m_instanced = false; }
        }

        /// <summary>The renderer's own copy, made on first read, as the engine does.</summary>
        public Material material
        {
            get { return materials[0]; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (!m_instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
                    m_instanced = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = value; m_instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1, endWidth = 1;
    }

    public class Camera : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            return true;
        }

        /// <summary>Nothing is drawn here, so the screen read is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        /// <summary>
        /// Does nothing here; Unity uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG of the texture's size, all black.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            BigEndian(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }

    // ---------------------------------------------------------------- audio

    public class AudioClip : Object
    {
        public AudioClip() { name = "clip"; }
    }

    /// <summary>Reports each clip it plays while not muted.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;

        /// <summary>
        /// Volume and pitch are ignored; a played clip is reported once and nothing keeps sounding.
        /// </summary>
        public void Play() { if (clip != null) Heard(clip); }

        /// <summary>
        /// Empty in this stub, since nothing keeps playing; in Unity, Stop halts the clip playing
        /// on this source.
        /// </summary>
        public void Stop() { }

        /// <summary>
        /// The volume scale is ignored here, unlike Unity, which plays the shot at that volume.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) { if (oneShot != null) Heard(oneShot); }

        void Heard(AudioClip c) { if (!mute && !c.m_placeholder) Player.Report("sound: " + c.name); }
    }

    // ---------------------------------------------------------------- particles and animation

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 1f;
        public float startSize = 1f;
        public Burst[] bursts = new Burst[0];
        [NonSerialized] bool m_playing;
        [NonSerialized] float m_startTime;

        public bool isPlaying { get { return m_playing && (loop || Time.time - m_startTime < duration); } }

        /// <summary>
        /// Play only marks the start time and emits no particles, unlike Unity, which spawns them.
        /// </summary>
        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop() { m_playing = false; }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct MainModule
        {
            ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public MinMaxCurve startSize
            {
                set { m_system.startSize = value.constant; }
            }
        }

        public struct EmissionModule
        {
            ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public void SetBursts(Burst[] bursts) { m_system.bursts = bursts; }
        }

        public struct Burst
        {
            public short minCount, maxCount;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
    }

    /// <summary>Art data: a clip lasts length seconds and may move its object by localMove.</summary>
    public class AnimationClip : Object
    {
        public float length = 1f;
        public Vector3 localMove;
        public AnimationClip() { name = "clip"; }
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float time;
        public string name;
        internal AnimationClip m_clip;
        internal bool m_playing;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        public bool playAutomatically = true;
        [NonSerialized] List<AnimationState> m_states;

        List<AnimationState> States
        {
            get
            {
                if (m_states == null)
                {
                    m_states = clips.Concat(new[] { clip }).Where(c => c != null).Distinct()
                                    .Select(c => new AnimationState { name = c.name, m_clip = c }).ToList();
                }
                return m_states;
            }
        }

        public IEnumerator GetEnumerator() { return States.GetEnumerator(); }

        void Start() { if (playAutomatically) Play(); }

        public bool isPlaying { get { return States.Any(s => s.m_playing); } }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string name)
        {
            AnimationState state = States.FirstOrDefault(s => s.name == name);
            if (state == null) return false;
            foreach (AnimationState s in States) s.m_playing = false;
            state.m_playing = true;
            state.time = 0;
            return true;
        }

        internal void Tick(float dt)
        {
            foreach (AnimationState s in States.Where(s => s.m_playing))
            {
                float step = Math.Min(dt * s.speed, s.m_clip.length - s.time);
                s.time += step;
                // A clip here only slides the object by localMove, spread over its length, whereas
                // Unity plays the clip's curves.
                transform.localPosition += s.m_clip.localMove * (step / s.m_clip.length);
                if (s.time >= s.m_clip.length) s.m_playing = false;
            }
        }
    }
}
