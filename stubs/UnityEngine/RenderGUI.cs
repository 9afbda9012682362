// Stand-in for the engine: immediate-mode GUI (nothing is drawn; a button answers the host's clicks).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Where text sits in its rectangle.</summary>
    public enum TextAnchor
    {
        MiddleCenter = 4
    }

    /// <summary>Look of a GUI element.</summary>
    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    /// <summary>A set of GUI styles by name.</summary>
    public class GUISkin
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            if (!styles.TryGetValue(styleName, out style))
                styles[styleName] = style = new GUIStyle();
            return style;
        }
    }

    /// <summary>
    /// Immediate-mode GUI called from OnGUI. A Button returns true once after the host clicked its
    /// label (a texture button: the texture's name) in the same frame.
    /// </summary>
    public static class GUI
    {
        private static readonly List<string> clicks = new List<string>();
        private static GUISkin currentSkin = new GUISkin();

        public static GUISkin skin
        {
            get { return currentSkin; }
            set { currentSkin = value ?? new GUISkin(); }
        }

        /// <summary>Host side: clicks the button with this label during the current frame.</summary>
        public static void Click(string label)
        {
            clicks.Add(label);
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return clicks.Remove(text ?? string.Empty);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Button(position, image != null ? image.name : string.Empty);
        }

        /// <summary>Called by the engine at the end of each frame: clicks not taken are dropped.</summary>
        internal static void EndFrame()
        {
            clicks.Clear();
        }
    }
}
