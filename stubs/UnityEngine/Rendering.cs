// Stand-in for the Unity engine (UnityEngine): textures, materials, meshes, renderers, TextMesh, GUITexture, GL and HideFlags; nothing is drawn.
namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }

        public Texture() { }
        public Texture(int width, int height) { this.width = width; this.height = height; }
    }

    // Pixels are kept with 8 bits per channel, as ARGB32 and RGBA32 store them.
    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        // Stand-in hook: how many textures have been made, so a test can see one made on every pass.
        public static int made;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : base(width, height)
        {
            pixels = new Color[width * height];
            made++;
        }

        static float ToByte(float v)
        {
            return (float)System.Math.Round(System.Math.Clamp(v, 0f, 1f) * 255f) / 255f;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels[y * width + x] = new Color(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
        }

        // Outside the texture the coordinates clamp to the edge (Unity's default wrap mode).
        public Color GetPixel(int x, int y)
        {
            x = System.Math.Clamp(x, 0, width - 1);
            y = System.Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void Apply() { }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Texture mainTexture;
        public Shader shader = new Shader();
        internal Renderer owner;

        public Material() { }
        public Material(string contents) { }

        internal Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
        }

        public bool SetPass(int pass) { return true; }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        Material own;

        // This renderer's own material: made on first get, or copied from one set on it
        // or carried over from the renderer it was cloned from.
        public Material material
        {
            get
            {
                if (own == null || own.owner != this)
                {
                    own = own == null ? new Material() : new Material(own);
                    own.owner = this;
                }
                return own;
            }
            set { own = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
    }
}
