// Stand-in for the game engine's immediate-mode GUI (namespace UnityEngine). It draws nothing: each frame's
// labels, boxes and buttons are kept in drawing order as the frame's screen text, and a button returns
// true in the frame in which the host clicks it by its text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn or laid out: positions, styles and layout options are ignored, and only the
    /// frame's text order and button clicks are kept.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public string name = "";
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            alignment = other.alignment;
            normal.textColor = other.normal.textColor;
        }
        /// <summary>
        /// A style name gives a new style holding only that name, unlike Unity, which looks the
        /// style up in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string styleName) => new GUIStyle { name = styleName };
    }

    public class GUISkin : Object
    {
        public GUIStyle box = "box";
        public GUIStyle button = "button";
        public GUIStyle label = "label";
        public GUIStyle window = "window";
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin;
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        static readonly List<string> drawn = new List<string>();
        internal static List<string> lastFrame = new List<string>();
        internal static string click;

        internal static void Reset()
        {
            matrix = Matrix4x4.identity;
            skin = null;
            color = backgroundColor = Color.white;
            drawn.Clear();
            lastFrame = new List<string>();
            click = null;
        }
        internal static void BeginFrame() => drawn.Clear();
        internal static void EndFrame() => lastFrame = new List<string>(drawn);
        internal static void Text(string text)
        {
            if (!string.IsNullOrEmpty(text)) drawn.Add(text);
        }
        internal static bool Pressed(string text)
        {
            drawn.Add("[" + text + "]");
            if (click != text) return false;
            click = null;
            return true;
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style) => Text(content.text);
        /// <summary>
        /// True when the host's click matches the text, not when the mouse is released over
        /// position as in Unity.
        /// </summary>
        public static bool Button(Rect position, string text) => Pressed(text);
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) => GUI.Text(text);
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Text(text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
