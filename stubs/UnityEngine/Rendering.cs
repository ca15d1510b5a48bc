// Stand-in for UnityEngine's rendering-side types (the engine is not on this machine): textures and
// sprites (sizes only), Material, Camera, Canvas, renderers, ParticleSystem (plays for
// its duration) and Animator (sends the prefab's animation events after it is enabled).
using StandIn;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_6x6 = 50, ASTC_8x8 = 51
    }

    public sealed class Texture2D : Object
    {
        Color[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; }
        public int height { get; }
        public TextureFormat format { get { return TextureFormat.RGBA32; } }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null) pixels = new Color[width * height];
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// Does nothing, whereas Unity uploads the set pixels to the GPU here.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, m_name = texture.m_name };
        }
    }

    public class Material : Object { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera on an active object named "Main Camera".</summary>
        public static Camera main
        {
            get
            {
                // Matches by object name, not by the MainCamera tag that Unity uses for
                // Camera.main.
                foreach (var s in World.LoadedScenes())
                    foreach (var g in World.AllObjects(s))
                        if (g.ActiveInHierarchy && g.m_name == "Main Camera")
                        {
                            var c = (Camera)g.FindOwn(typeof(Camera));
                            if (c != null && c.m_enabled) return c;
                        }
                return null;
            }
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasRenderer : Component { }

    public sealed class ParticleSystemRenderer : Component
    {
        public int sortingOrder { get; set; }
    }

    /// <summary>Plays for its duration (1 s: the prefabs carry no particle data) from Play.</summary>
    public sealed class ParticleSystem : Component
    {
        float playStart = -1f;

        public struct MainModule
        {
            public float duration { get { return 1f; } }
        }

        public MainModule main { get { return new MainModule(); } }

        public bool isPlaying { get { return playStart >= 0 && World.time - playStart < main.duration; } }

        public void Play() { playStart = World.time; }
    }

    /// <summary>Plays no clips; sends the prefab's animation events (SendMessage to the root) when
    /// their time has passed since it was enabled on an active object.</summary>
    public sealed class Animator : Behaviour
    {
        float startTime;
        int fired;
        bool running;

        internal override void OnEnabledChanged()
        {
            if (m_enabled && !ReferenceEquals(go, null) && go.ActiveInHierarchy) Restart();
            else running = false;
        }

        internal void Restart()
        {
            startTime = World.time;
            fired = 0;
            running = true;
        }

        internal void Tick()
        {
            if (!running || !m_enabled || destroyed || ReferenceEquals(go, null) || !go.ActiveInHierarchy) return;
            var root = go;
            var events = root.animEvents;
            if (events == null) return;
            float elapsed = World.time - startTime;
            while (running && fired < events.Count && events[fired].time <= elapsed + 1e-4f)
            {
                var e = events[fired++];
                root.SendMessage(e.method);
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        string m_text;

        internal TextAsset(string name, byte[] bytes) { m_name = name; m_bytes = bytes; }

        public string text
        {
            get
            {
                if (m_text == null)
                {
                    int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                    m_text = System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
                }
                return m_text;
            }
        }

        public override string ToString() { return text; }
    }
}
