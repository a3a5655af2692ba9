// Stand-in for the engine's renderers, materials, shaders, textures, sprites, particle systems and gizmos (state only, nothing is drawn), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Each call makes a new Shader with the given name, even when no shader has that name.
        /// Unity's Shader.Find returns null when it finds no such shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        readonly HashSet<string> m_keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.m_floats) m_floats[p.Key] = p.Value;
            foreach (var p in source.m_colors) m_colors[p.Key] = p.Value;
            foreach (var p in source.m_textures) m_textures[p.Key] = p.Value;
            m_keywords.UnionWith(source.m_keywords);
        }

        public Shader shader { get; set; }

        // "_Color", white until set.
        public Color color { get => m_colors.TryGetValue("_Color", out Color c) ? c : Color.white; set => m_colors["_Color"] = value; }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { return m_floats.TryGetValue(name, out float v) ? v : 0f; }

        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
        public Texture GetTexture(string name) { return m_textures.TryGetValue(name, out Texture t) ? t : null; }

        public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
    }

    // material/materials give this renderer its own copies of the shared materials on first access, as the engine does;
    // sharedMaterial(s) are the assets themselves. Arrays are replaced, never changed in place, so clones stay apart.
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool[] m_owned = new bool[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_materials.Length > 0 ? m_materials[0] : null;
            set
            {
                var mats = sharedMaterials;
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
                sharedMaterials = mats;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_materials.Clone();
            set { m_materials = (Material[])value.Clone(); m_owned = new bool[value.Length]; }
        }

        public Material material
        {
            get => m_materials.Length > 0 ? materials[0] : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                var mats = (Material[])m_materials.Clone();
                var owned = (bool[])m_owned.Clone();
                for (int i = 0; i < mats.Length; i++)
                {
                    if (owned[i] || mats[i] == null) continue;
                    mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
                    owned[i] = true;
                }
                m_materials = mats;
                m_owned = owned;
                return (Material[])mats.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Pixels in memory, row 0 at the bottom as in the engine; a new texture is clear (0, 0, 0, 0).
    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height)
        {
            name = "";
            Resize(width, height);
        }

        void Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; }

        // Coordinates outside the texture are clamped to its edge.
        public Color GetPixel(int x, int y)
        {
            if (m_pixels.Length == 0) return default;
            // Out-of-range coordinates are always clamped here. In Unity they are clamped or
            // repeated according to the texture's wrapMode, which is Repeat by default.
            return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        // Coordinates outside the texture are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_pixels[y * width + x] = color;
        }

        /// <summary>
        /// The body is empty. In Unity, Apply sends the pixels set so far to the texture's GPU
        /// copy, which this stub does not have.
        /// </summary>
        public void Apply() { }

        // PNG only: takes the size from IHDR and decodes 8-bit RGB/RGBA non-interlaced pixels (other PNG kinds keep
        // the size with clear pixels). Anything that is not a PNG returns false and leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG and the PNG kinds this stub skips (palette,
            // grayscale, 16-bit, interlaced). Here JPG data gives false, and those PNG kinds give
            // the right size with clear pixels.
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;
            int pos = 8, w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
            var idat = new MemoryStream();
            bool header = false;
            while (pos + 8 <= data.Length)
            {
                int len = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (len < 0 || start + len > data.Length) break;
                if (type == "IHDR")
                {
                    w = ReadInt(data, start); h = ReadInt(data, start + 4);
                    depth = data[start + 8]; colorType = data[start + 9]; interlace = data[start + 12];
                    header = true;
                }
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            if (!header || w <= 0 || h <= 0) return false;
            Resize(w, h);
            int bpp = colorType == 6 ? 4 : colorType == 2 ? 3 : 0;
            if (depth != 8 || bpp == 0 || interlace != 0) return true;

            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] bytes = raw.ToArray();
            int stride = w * bpp;
            var prev = new byte[stride];
            var row = new byte[stride];
            for (int y = 0; y < h; y++)
            {
                int offset = y * (stride + 1);
                if (offset + stride + 1 > bytes.Length) break;
                byte filter = bytes[offset];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? row[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int x = bytes[offset + 1 + i];
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                    }
                    row[i] = (byte)x;
                }
                int dest = (h - 1 - y) * w;
                for (int px = 0; px < w; px++)
                {
                    int i = px * bpp;
                    m_pixels[dest + px] = new Color(row[i] / 255f, row[i + 1] / 255f, row[i + 2] / 255f, bpp == 4 ? row[i + 3] / 255f : 1f);
                }
                (prev, row) = (row, prev);
            }
            return true;
        }

        static int ReadInt(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped and no pivot is kept. Unity's sprite keeps it and
            // reports it in pixels through Sprite.pivot.
            return new Sprite { texture = texture, rect = rect, name = "" };
        }
    }

    // Records play state; nothing is simulated.
    public class ParticleSystem : Component
    {
        internal bool m_emissionEnabled = true;

        public bool isPlaying { get; private set; }

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>
        /// Play and Stop change only this system's flag. Unity's Play and Stop also act on child
        /// particle systems by default.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public struct EmissionModule
        {
            readonly ParticleSystem m_owner;

            internal EmissionModule(ParticleSystem owner) { m_owner = owner; }

            public bool enabled { get => m_owner.m_emissionEnabled; set => m_owner.m_emissionEnabled = value; }
        }
    }

    // Editor drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
