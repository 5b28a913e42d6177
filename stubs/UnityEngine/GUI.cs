// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent) that draws nothing but records each pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public enum Pass { None, Layout, Input, Repaint }

        public class DrawnElement
        {
            public string kind;     // Label, Box, Button, RepeatButton, Texture
            public string text;
            public string texture;
            public Rect rect;       // on screen, GUI coordinates (origin top-left)

            public override string ToString()
            {
                return kind + " \"" + text + "\"" + (texture != null ? " [" + texture + "]" : "") +
                    " (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ")";
            }
        }

        // Stand-in hooks: the pass now running and the record of the last Repaint pass.
        public static Pass CurrentPass { get; private set; }
        public static List<DrawnElement> Drawn = new List<DrawnElement>();

        static GUISkin defaultSkin;
        static GUISkin currentSkin;
        static readonly List<Vector2> groups = new List<Vector2>();
        static bool clickUsed;

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = new Color(1f, 1f, 1f, 1f);
        public static Color contentColor = new Color(1f, 1f, 1f, 1f);
        public static int depth;
        public static bool enabled = true;

        public static GUISkin skin
        {
            get
            {
                if (currentSkin == null)
                {
                    if (defaultSkin == null) defaultSkin = new GUISkin();
                    currentSkin = defaultSkin;
                }
                return currentSkin;
            }
            set { currentSkin = value; }
        }

        // Stand-in hook: one frame of OnGUI passes. Layout; then an input pass when a click ends
        // this frame or the button is held (RepeatButton); then Repaint, whose draw list is kept.
        public static void DoFrame(System.Action drawAll)
        {
            RunPass(Pass.Layout, drawAll);
            if (Input.clickEnded || Input.held)
            {
                clickUsed = false;
                RunPass(Pass.Input, drawAll);
            }
            Drawn = new List<DrawnElement>();
            RunPass(Pass.Repaint, drawAll);
            CurrentPass = Pass.None;
        }

        static void RunPass(Pass pass, System.Action drawAll)
        {
            CurrentPass = pass;
            BeginOnGUI();
            drawAll();
        }

        // Stand-in hook: Unity's reset of the GUI state before each OnGUI call.
        public static void BeginOnGUI()
        {
            currentSkin = null;
            matrix = Matrix4x4.identity;
            color = new Color(1f, 1f, 1f, 1f);
            contentColor = new Color(1f, 1f, 1f, 1f);
            enabled = true;
            groups.Clear();
            GUILayout.ResetCursor();
        }

        internal static Rect ToScreen(Rect r)
        {
            float ox = 0f, oy = 0f;
            foreach (Vector2 g in groups) { ox += g.x; oy += g.y; }
            Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + ox, r.y + oy, 0f));
            Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + ox + r.width, r.y + oy + r.height, 0f));
            return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
        }

        static Rect Record(string kind, Rect position, string text, Texture image)
        {
            Rect onScreen = ToScreen(position);
            if (CurrentPass == Pass.Repaint)
            {
                DrawnElement e = new DrawnElement();
                e.kind = kind;
                e.text = text;
                e.texture = image != null ? image.name : null;
                e.rect = onScreen;
                Drawn.Add(e);
            }
            return onScreen;
        }

        /// <summary>
        /// Returns true when a click ends inside the rect during the input pass, wherever the press
        /// began, and clickUsed lets only the first such button in a pass have the click; Unity
        /// also needs the press to have started on the same button.
        /// </summary>
        internal static bool DoButton(Rect position, string text, Texture image)
        {
            Rect onScreen = Record("Button", position, text, image);
            if (CurrentPass != Pass.Input || !enabled || clickUsed || !Input.clickEnded) return false;
            if (!onScreen.Contains(Input.guiMouse)) return false;
            clickUsed = true;
            return true;
        }

        public static void Label(Rect position, string text) { Record("Label", position, text, null); }
        /// <summary>
        /// The style is ignored here and in the styled Box and Button overloads, whereas Unity
        /// draws the element with it.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content.text, content.image); }

        public static void Box(Rect position, string text) { Record("Box", position, text, null); }
        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null); }

        public static bool Button(Rect position, string text) { return DoButton(position, text, null); }
        public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text, null); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, null, image); }

        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            Rect onScreen = Record("RepeatButton", position, text, null);
            return CurrentPass == Pass.Input && enabled && Input.held && onScreen.Contains(Input.guiMouse);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null) return;
            Record("Texture", position, null, image);
        }

        public static void BeginGroup(Rect position) { BeginGroup(position, string.Empty, GUIStyle.none); }
        public static void BeginGroup(Rect position, string text) { BeginGroup(position, text, GUIStyle.none); }
        public static void BeginGroup(Rect position, GUIStyle style) { BeginGroup(position, string.Empty, style); }
        /// <summary>
        /// Groups only offset the rects that follow; Unity also clips a group's contents to its
        /// rect, and nothing is clipped here.
        /// </summary>
        public static void BeginGroup(Rect position, string text, GUIStyle style)
        {
            if (style != GUIStyle.none || text != string.Empty) Record("Box", position, text, null);
            groups.Add(new Vector2(position.x, position.y));
        }

        public static void EndGroup()
        {
            if (groups.Count > 0) groups.RemoveAt(groups.Count - 1);
        }
    }

    public sealed class GUILayoutOption
    {
        internal float width = -1f;
        internal float height = -1f;
    }

    public static class GUILayout
    {
        static float cursorY;

        internal static void ResetCursor() { cursorY = 0f; }

        public static GUILayoutOption Width(float width) { GUILayoutOption o = new GUILayoutOption(); o.width = width; return o; }
        public static GUILayoutOption Height(float height) { GUILayoutOption o = new GUILayoutOption(); o.height = height; return o; }

        // Elements stack downwards from the top-left corner of the screen.
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Vector2 size = GUI.skin.GetStyle("button").CalcSize(new GUIContent(text));
            foreach (GUILayoutOption o in options)
            {
                if (o.width >= 0f) size.x = o.width;
                if (o.height >= 0f) size.y = o.height;
            }
            // Buttons stack at x 0 with no margins between them, where Unity's layout adds the
            // style's margins.
            Rect r = new Rect(0f, cursorY, size.x, size.y);
            cursorY += size.y;
            return GUI.DoButton(r, text, null);
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle("box");

        // The skins' art is not here: any name other than box gives a plain style of that name.
        public GUIStyle GetStyle(string styleName)
        {
            if (string.Equals(styleName, box.name, System.StringComparison.OrdinalIgnoreCase)) return box;
            return new GUIStyle(styleName);
        }
    }

    public class GUIStyleState
    {
        public Color textColor = new Color(0f, 0f, 0f, 1f);
        public Texture2D background;
    }

    public class GUIStyle
    {
        const float CharWidth = 8f;
        const float LineHeight = 16f;
        static GUIStyle noneStyle;

        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public bool wordWrap;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            wordWrap = other.wordWrap;
            normal.textColor = other.normal.textColor;
            normal.background = other.normal.background;
        }

        internal GUIStyle(string styleName) { name = styleName; }

        public static GUIStyle none
        {
            get
            {
                if (noneStyle == null) noneStyle = new GUIStyle("none");
                return noneStyle;
            }
        }

        public static implicit operator GUIStyle(string styleName)
        {
            return GUI.skin.GetStyle(styleName);
        }

        /// <summary>
        /// Uses a fixed 8 units per character of the longest line and 16 per line, where Unity
        /// measures with the style's font and padding: "OK\nCancel" gives 48 by 32.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) if (l.Length > longest) longest = l.Length;
            return new Vector2(longest * CharWidth, lines.Length * LineHeight);
        }

        /// <summary>
        /// Uses the same fixed widths: at width 40 five characters fit, so "ab cdefgh" wraps to ab,
        /// cdefg and h and gives 48.
        /// </summary>
        public float CalcHeight(GUIContent content, float width)
        {
            string[] lines = (content.text ?? "").Split('\n');
            if (!wordWrap) return lines.Length * LineHeight;
            int perLine = System.Math.Max(1, (int)(width / CharWidth));
            int count = 0;
            foreach (string l in lines)
            {
                int used = 0;
                count++;
                foreach (string word in l.Split(' '))
                {
                    int len = word.Length;
                    if (used > 0 && used + 1 + len > perLine) { count++; used = 0; }
                    used += (used > 0 ? 1 : 0) + len;
                    while (used > perLine) { count++; used -= perLine; }
                }
            }
            return count * LineHeight;
        }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }
}
