// A plain stand-in for the Unity engine, written for this game; not Unity's code.
// Stored-only parts: what would reach a sound device or a renderer is kept, so it can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The channels and stream arguments are dropped here, so this clip has no channel count,
        /// unlike Unity, which keeps it.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    /// <summary>Keeps its clip, loop and volume; playing and stopping would reach a sound device,
    /// which the stand-in has not.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public void Play() { }

        public void Stop() { }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        /// <summary>A temporary "One shot audio" object that plays the clip and is destroyed at its end.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            GameObject g = new GameObject("One shot audio");
            g.transform.position = position;
            AudioSource source = g.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(g, clip.length);
        }
    }

    /// <summary>Keeps its duration and loop; it emits no particles, so playing, stopping and clearing
    /// change nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;

        public void Play() { }

        public void Stop() { }

        public void Clear() { }
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Only stored; nothing reads it back and no animation state reacts, unlike Unity's
        /// Animator, which feeds the value to its state machine.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Every name gives a new Shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Named colours and numbers, as a shader's properties; _Color starts white.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.clear; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
    }

    /// <summary>Holds shared materials; material and materials give this renderer its own copies,
    /// made on first use.</summary>
    public class Renderer : Component
    {
        [SerializeField] Material[] shared = new Material[0];
        bool instanced;
        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = false; }
        }

        public Material material
        {
            get { Material[] all = materials; return all.Length > 0 ? all[0] : null; }
            set { materials = new[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                    {
                        if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    }
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set
            {
                shared = (Material[])value.Clone();
                instanced = true;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    /// <summary>Assigning vertices recomputes the bounds, as in Unity.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Bounds bounds;
        public int[] triangles;
        public Vector2[] uv, uv2;

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                verts = (Vector3[])value.Clone();
                Bound();
            }
        }

        void Bound()
        {
            if (verts.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        protected int w, h;
        public TextureWrapMode wrapMode;
        public int width => w;
        public int height => h;
    }

    /// <summary>A pixel buffer, row by row from the bottom; reads outside clamp to the edge, writes
    /// outside are ignored.</summary>
    public sealed class Texture2D : Texture
    {
        static Texture2D white;
        readonly Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipmap arguments are ignored here; Unity applies both to the texture it
        /// creates.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4);
                    for (int i = 0; i < white.pixels.Length; i++) white.pixels[i] = Color.white;
                }
                return white;
            }
        }

        /// <summary>
        /// Clamps even when wrapMode is Repeat, unlike Unity, whose GetPixel wraps coordinates
        /// outside the texture by its wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }

        /// <summary>Uploads the pixels to the graphics card; the stand-in has none, and GetPixel
        /// already reads the buffer.</summary>
        public void Apply() { }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            w = width;
            h = height;
        }
    }

    /// <summary>Keeps this frame's draw calls (GUI.DrawCalls is host-facing, not Unity API).</summary>
    public static class GUI
    {
        public struct DrawCall
        {
            public Texture texture;
            public Rect rect, texCoords;
            public Color color;
        }

        static readonly List<DrawCall> calls = new List<DrawCall>();
        public static Color color = Color.white;
        public static IReadOnlyList<DrawCall> DrawCalls => calls;

        public static void DrawTexture(Rect position, Texture image) =>
            DrawTextureWithTexCoords(position, image, new Rect(0f, 0f, 1f, 1f));

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) =>
            calls.Add(new DrawCall { texture = image, rect = position, texCoords = texCoords, color = color });

        internal static void BeginFrame() => calls.Clear();

        internal static void Clear()
        {
            calls.Clear();
            color = Color.white;
        }
    }
}
