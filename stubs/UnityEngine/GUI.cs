// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUIStyle, GUISkin, GUIContent, GUIUtility, Graphics) and
// the art types it draws (Texture, Texture2D, Material, Renderer, SkinnedMeshRenderer). Nothing is drawn: each text
// is recorded for the frame (GUI.drawn, then GUI.lastFrame), and so is the angle of each texture drawn turned (GUI.turned,
// then GUI.lastTurned); Button answers true to the text that the host or a test clicked (GUI.Click, the n-th button of
// that text), TextField returns what was typed (GUI.Type) and sliders what was set (GUI.Slide).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 64, height = 64;
	}
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Material copiedFrom;
		public void CopyPropertiesFromMaterial(Material other) { copiedFrom = other; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}
	public class SkinnedMeshRenderer : Renderer { }

	public enum FontStyle { Normal, Bold }
	public enum TextAnchor { MiddleLeft, MiddleCenter }

	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public TextAnchor alignment;
		public Vector2 contentOffset;
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}
	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[20];
		public GUISkin() { for (int i = 0; i < customStyles.Length; i++) customStyles[i] = new GUIStyle(); }
	}
	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}
	public class GUILayoutOption { }

	public static class GUI
	{
		public static Color color = Color.white, backgroundColor = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static GUISkin skin = new GUISkin();
		public static List<string> drawn = new List<string>(), lastFrame = new List<string>();
		// The angles of the textures drawn turned about a pivot, this frame and in the last one.
		public static List<float> turned = new List<float>(), lastTurned = new List<float>();
		internal static float turn;
		static string click, typed = string.Empty;
		static bool typing;
		static int clickSkip;
		static int sliderTarget = -1, sliders;
		static float sliderValue;
		public static bool clickTaken, typeTaken;

		static string Plain(string text) { return Regex.Replace(text ?? string.Empty, "</?(b|i|size|color)(=[^>]*)?>", string.Empty).Trim(); }

		// Input for the next frame's GUI: a click on the first enabled button showing this text (tags aside),
		// text typed into the first text field drawn, or a value for the n-th slider drawn.
		public static void Click(string text, int occurrence = 1) { click = Plain(text); clickSkip = occurrence - 1; clickTaken = false; }
		// Typing replaces the text of the first text field drawn, one key a frame, each key reaching the scripts as
		// Event.current.character before the field takes it.
		public static void Type(string text) { typed = text; typing = true; typeTaken = false; }
		public static bool typingDone { get { return typed.Length == 0; } }
		public static void Slide(int index, float value) { sliderTarget = index; sliderValue = value; }

		internal static void BeginFrame()
		{
			drawn = new List<string>(); turned = new List<float>(); turn = 0; sliders = 0; skin = new GUISkin(); color = Color.white; enabled = true;
			Event.current.character = typed.Length > 0 ? typed[0] : '\0';
		}
		internal static void EndFrame() { lastFrame = drawn; lastTurned = turned; click = null; sliderTarget = -1; Event.current.character = '\0'; }

		internal static void Text(string text) { string p = Plain(text); if (p.Length > 0) drawn.Add(p); }
		internal static bool Press(string text)
		{
			string p = Plain(text);
			drawn.Add("[" + p + "]");
			if (!enabled || click == null || p != click || clickSkip-- > 0) return false;
			click = null; clickTaken = true;
			return true;
		}
		internal static string Field(string text, int maxLength)
		{
			if (enabled && typed.Length > 0)
			{
				if (typing) { text = string.Empty; typing = false; }
				if (Event.current.character != '\0' && text.Length < maxLength) text += Event.current.character;
				typed = typed.Substring(1);
				typeTaken = true;
			}
			drawn.Add("{" + text + "}");
			return text;
		}

		public static void Label(Rect r, string text) { Text(text); }
		public static void Label(Rect r, string text, GUIStyle style) { Text(text); }
		public static void Box(Rect r, string text, GUIStyle style) { Text(text); }
		public static bool Button(Rect r, string text) { return Press(text); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Press(text); }
		public static void DrawTexture(Rect r, Texture t) { if (turn != 0) turned.Add(turn); }
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			if (sliders++ == sliderTarget && enabled) value = Mathf.Clamp(sliderValue, Math.Min(left, right), Math.Max(left, right));
			drawn.Add("<" + value.ToString("0.##") + ">");
			return value;
		}
		public static Vector2 BeginScrollView(Rect r, Vector2 scroll, Rect view, bool h, bool v) { return scroll; }
		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, string text) { GUI.Text(text); }
		public static void BeginArea(Rect r, string text, GUIStyle style) { GUI.Text(text); }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void BeginHorizontal(GUIStyle s, params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void BeginVertical(GUIStyle s, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] o) { GUI.Text(text); }
		public static void Label(string text, GUIStyle s, params GUILayoutOption[] o) { GUI.Text(text); }
		public static void Box(string text, GUIStyle s, params GUILayoutOption[] o) { GUI.Text(text); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Press(text); }
		public static bool Button(string text, GUIStyle s, params GUILayoutOption[] o) { return GUI.Press(text); }
		public static bool Button(Texture image, params GUILayoutOption[] o) { return GUI.Press(image == null ? "image" : image.name); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return GUI.Field(text, maxLength); }
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return new Rect(0, 0, 100, 20); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot) { GUI.turn += angle; }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect r, Texture t, Material m) { }
	}
}
