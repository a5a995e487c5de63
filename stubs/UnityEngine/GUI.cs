// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text;
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	// Sizes are a plain estimate: a character is half the font size wide, a line 1.2 times the font size high.
	public class GUIStyle
	{
		public string name { get; set; } = "";
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
		float Size { get { return fontSize > 0 ? fontSize : 13; } }
		public Vector2 CalcSize(GUIContent content)
		{
			var lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (var l in lines)
				longest = Math.Max(longest, l.Length);
			return new Vector2(longest * Size * 0.5f, lines.Length * Size * 1.2f);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			var lines = (content.text ?? "").Split('\n');
			int count = 0;
			foreach (var l in lines)
				count += wordWrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * Size * 0.5f / width)) : 1;
			return count * Size * 1.2f;
		}
	}

	public sealed class GUISkin : Object
	{
		Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
		public GUISkin()
		{
			styles["label"] = new GUIStyle { name = "label", wordWrap = true };
			styles["box"] = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
		}
		public GUIStyle label { get { return styles["label"]; } }
		public GUIStyle box { get { return styles["box"]; } }
		/// <summary>
		/// A name that is not in the skin gets a new plain style, which is added to the skin and
		/// returned; Unity's GetStyle adds nothing to the skin.
		/// </summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s))
				styles[styleName] = s = new GUIStyle { name = styleName };
			return s;
		}
	}

	// Nothing is drawn: GUI.Label records its text in Host.labels (cleared at the start of each frame's OnGUI pass).
	public static class GUI
	{
		static GUISkin current = new GUISkin();
		internal static void ResetState()
		{
			current = new GUISkin();
			color = Color.white;
			depth = 0;
		}
		public static GUISkin skin { get { return current; } set { current = value ?? new GUISkin(); } }
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static void Label(Rect position, string text) { Host.labels.Add(text ?? ""); }
		/// <summary>
		/// The style is ignored: only the text is recorded, as in the overload above.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Host.labels.Add(text ?? ""); }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
