// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. It draws nothing; it keeps
// the texts drawn each frame for the host, and answers the host's clicks and typing.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static readonly HashSet<string> Clicks = new HashSet<string>();
        private static readonly Dictionary<string, string> Typed = new Dictionary<string, string>();
        private static List<string> _drawing = new List<string>();
        private static string _lastLabel;

        public static bool enabled = true;
        public static GUISkin skin = new GUISkin();

        /// <summary>The texts drawn in the last frame, each with its kind.</summary>
        public static IReadOnlyList<string> Drawn { get; private set; } = new List<string>();

        /// <summary>Host side: the button of this text or texture name answers true once in the next frame.</summary>
        public static void Click(string text) { Clicks.Add(text); }

        /// <summary>Host side: the field drawn after the label of this text gets the text typed.</summary>
        public static void Type(string label, string text) { Typed[label] = text; }

        internal static void BeginFrame()
        {
            _drawing = new List<string>();
            enabled = true;
        }

        internal static void EndFrame()
        {
            Drawn = _drawing;
            Clicks.Clear();
            Typed.Clear();
        }

        public static void Box(Rect position, string text) { _drawing.Add("Box: " + text); }
        public static void Label(Rect position, string text) { Label(position, text, null); }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            _lastLabel = text;
            _drawing.Add("Label: " + text);
        }

        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Pressed(image == null ? null : image.name); }

        private static bool Pressed(string text)
        {
            _drawing.Add((enabled ? "Button: " : "Button (disabled): ") + text);
            return enabled && text != null && Clicks.Remove(text);
        }

        public static string TextField(Rect position, string text) { return Field(text, null); }
        public static string PasswordField(Rect position, string password, char maskChar) { return Field(password, maskChar); }

        private static string Field(string text, char? mask)
        {
            if (enabled && _lastLabel != null && Typed.Remove(_lastLabel, out string typed)) text = typed;
            _drawing.Add("Field: " + (mask == null ? text : new string(mask.Value, text.Length)));
            return text;
        }

        public static void DrawTexture(Rect position, Texture image) { _drawing.Add("Texture: " + (image == null ? "" : image.name)); }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUISettings settings = new GUISettings();
    }

    public class GUISettings
    {
        public Color cursorColor, selectionColor;
        public bool doubleClickSelectsWord;
        public float cursorFlashSpeed;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }
}
