// Plain stand-in for Unity's renderers, materials, shaders, textures, sprites and meshes (engine not on any registry): members the game calls only.
// Nothing is drawn: these hold the state the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_enabled = true;
        Material m_material;
        bool m_ownMaterial;

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_ownMaterial = false; } }
        // The first read gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    m_material = m_material == null ? new Material((Shader)null) { name = "Default-Material (Instance)" }
                        : new Material(m_material) { name = m_material.name + " (Instance)" };
                    m_ownMaterial = true;
                }
                return m_material;
            }
            set { m_material = value; m_ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, System.Math.Max(0, value)); }
        }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        /// <summary>
        /// Clear does nothing here, unlike Unity, where it removes every point the trail has
        /// already laid down.
        /// </summary>
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    /// <summary>
    /// Find never gives null here, unlike Unity, which gives null for a shader name it cannot find.
    /// </summary>
    public class Shader : Object
    {
        // No shader files: any name gives a shader of that name.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();

        Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source.m_props) m_props[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_props["_MainTex"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST.scale", new Vector2(1f, 1f)); } set { m_props["_MainTex_ST.scale"] = value; } }

        T Get<T>(string key, T fallback) { return m_props.TryGetValue(key, out object v) && v is T t ? t : fallback; }

        public void SetFloat(string name, float value) { m_props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        // Unset colours read white, the usual shader default.
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { m_props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, default(Vector4)); }
        public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height;
            m_pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color; }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, unlike Unity, which clamps
        /// or repeats them according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        /// <summary>
        /// Apply does nothing, unlike Unity, which uploads changed pixels to the GPU; GetPixel here
        /// reads m_pixels directly, so a set pixel can be read back without calling it.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];

        internal Bounds VertexBounds()
        {
            if (vertices == null || vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (Vector3 v in vertices)
            {
                lo = new Vector3(System.Math.Min(lo.x, v.x), System.Math.Min(lo.y, v.y), System.Math.Min(lo.z, v.z));
                hi = new Vector3(System.Math.Max(hi.x, v.x), System.Math.Max(hi.y, v.y), System.Math.Max(hi.z, v.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the wire sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
