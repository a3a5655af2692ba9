// Stand-in for the engine's immediate-mode GUI, written for this project: labels are recorded, not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Stand-in record: the labels drawn, for a host or test to read.</summary>
        public static readonly List<(Rect rect, string text)> Labels = new List<(Rect, string)>();

        public static void Label(Rect position, string text, GUIStyle style) { Labels.Add((position, text)); }

        static GUI() { Engine.ResetHooks += Labels.Clear; }
    }
}
