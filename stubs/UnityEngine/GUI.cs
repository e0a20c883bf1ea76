// Stand-in for Unity's IMGUI and gizmos (UnityEngine): nothing is drawn. Each frame's OnGUI texts are kept,
// one line per row, for the host to print; Button returns true for the button the host pressed by its label.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class GUISkin : ScriptableObject
    {
        public GUIStyle GetStyle(string styleName) => new GUIStyle { name = styleName };
    }
    public class GUIStyle { public string name; }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static GUISkin skin { get; set; }
        /// <summary>The texts of the last frame's OnGUI calls.</summary>
        public static List<string> Lines { get; private set; } = new List<string>();
        static List<string> lines = new List<string>();
        static readonly StringBuilder row = new StringBuilder();
        static string press;
        static int pressIndex, seen;
        /// <summary>True while a Press has not yet met its button.</summary>
        public static bool Pressing => press != null;

        /// <summary>Presses, in the next OnGUI, the index-th button (from 1) whose label holds the text.</summary>
        public static void Press(string label, int index = 1) { press = label; pressIndex = index; }

        internal static void Begin() { lines = new List<string>(); row.Clear(); seen = 0; }
        internal static void End() { Flush(); Lines = lines; }
        internal static void Flush() { if (row.Length > 0) { lines.Add(row.ToString().TrimEnd()); row.Clear(); } }
        internal static void Add(string text) => row.Append(text).Append("  ");
        internal static bool Button(string text)
        {
            Add("[" + text + "]");
            if (press == null || !text.Contains(press) || ++seen != pressIndex) return false;
            press = null;
            return true;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() => GUI.Flush();
        public static void BeginHorizontal(params GUILayoutOption[] options) => GUI.Flush();
        public static void EndHorizontal() => GUI.Flush();
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { GUI.Flush(); return scrollPosition; }
        public static void EndScrollView() => GUI.Flush();
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Button(text);
        public static void Box(string text, params GUILayoutOption[] options) => GUI.Add(text);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Add(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Add(style.name.EndsWith("1") ? "(" + text + ")" : text);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
