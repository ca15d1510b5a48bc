// Stand-in for UnityEngine's rendering-side types (the engine is not on this machine): textures and
// sprites (sizes only), Material, Camera, Canvas, CanvasGroup, renderers, ParticleSystem (plays for
// its duration) and Animator (sends the prefab's animation events after it is enabled).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_6x6 = 50, ASTC_8x8 = 51
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width; m_height = height; format = textureFormat;
        }

        Color[] Pixels { get { return pixels ?? (pixels = new Color[Math.Max(0, m_width * m_height)]); } }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = color; }
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < m_width && y < m_height ? Pixels[y * m_width + x] : Color.clear; }
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, m_name = texture != null ? texture.m_name : "" };
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { m_name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Material(Shader shader) { this.shader = shader; m_name = shader != null ? shader.m_name : ""; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; foreach (var p in source.props) props[p.Key] = p.Value; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) && v is Color c ? c : Color.clear; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public void SetInt(string name, int value) { props[name] = value; }
        public bool HasProperty(string name) { return true; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Color backgroundColor { get; set; } = Color.black;
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>The first enabled camera on an active object tagged MainCamera (or named "Main Camera").</summary>
        public static Camera main
        {
            get
            {
                foreach (var s in World.LoadedScenes())
                    foreach (var g in World.AllObjects(s, false))
                        if (g.ActiveInHierarchy && (g.tag == "MainCamera" || g.m_name == "Main Camera"))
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
        public string sortingLayerName { get; set; } = "Default";
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
    }

    public sealed class CanvasRenderer : Component
    {
        public bool cullTransparentMesh { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
        public Material sharedMaterial { get { return material; } set { material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class ParticleSystem : Component
    {
        internal float m_duration = 1f;
        internal bool m_loop;
        float playStart = -1f;

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get { return ps.m_duration; } set { ps.m_duration = value; } }
            public bool loop { get { return ps.m_loop; } set { ps.m_loop = value; } }
        }

        public MainModule main { get { return new MainModule { ps = this }; } }

        public bool isPlaying { get { return playStart >= 0 && (m_loop || World.time - playStart < m_duration); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play() { playStart = World.time; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { playStart = -1f; }
        public void Stop(bool withChildren) { Stop(); }
        public void Clear() { }
    }

    /// <summary>Plays no clips; sends the prefab's animation events (SendMessage to the root) when
    /// their time has passed since it was enabled on an active object.</summary>
    public sealed class Animator : Behaviour
    {
        float startTime;
        int fired;
        bool running;

        public float speed { get; set; } = 1f;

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
                root.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void Play(string stateName) { Restart(); }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetFloat(string name, float value) { }
    }

    public class TextAsset : Object
    {
        internal byte[] m_bytes;
        string m_text;

        public TextAsset() { m_bytes = new byte[0]; }
        public TextAsset(string text) { m_text = text; m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }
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

        public byte[] bytes { get { return m_bytes; } }

        public override string ToString() { return text; }
    }
}
