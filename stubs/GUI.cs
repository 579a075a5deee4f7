// Stands in for the renderer's immediate-mode GUI: each control drawn prints one line to standard
// output (its kind, its rect, the turn in force, then its text or its texture's size), and a
// button answers true when the frame's click lands on it.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold
	}

	public enum TextAnchor
	{
		LowerLeft,
		MiddleCenter
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool richText;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			richText = other.richText;
			normal.background = other.normal.background;
		}
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		internal static string click;
		internal static float turn;

		public static GUISkin skin { get; } = new GUISkin();

		public static void Label(Rect position, string text, GUIStyle style = null) => Draw("Label", position, text);

		/// <summary>
		/// True when the first line of the text equals the frame's click, for one button a click.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("Button", position, text);
			if (click == null || text.Split('\n')[0] != click)
			{
				return false;
			}
			click = null;
			return true;
		}

		public static void DrawTexture(Rect position, Texture image) => Draw("DrawTexture", position, image.width + "x" + image.height);

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => Draw("DrawTextureWithTexCoords", position, image.width + "x" + image.height);

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Draw("ScrollView", position, "");
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		static void Draw(string kind, Rect r, string what)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2}, {3}, {4}) turn {5}: {6}", kind, r.x, r.y, r.width, r.height, turn, what.Replace("\n", " | ")));
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) => GUI.turn += angle;
	}
}
