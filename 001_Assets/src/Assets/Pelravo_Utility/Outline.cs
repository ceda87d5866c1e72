using UnityEngine;

// Text with a drop shadow: the text in the shadow's colour at the offset, then the text itself.
public static class Outline
{
	public static void Shadow(GUIContent content, GUIStyle style, Color text, Color shadow, Vector2 offset, params GUILayoutOption[] options)
	{
		DrawShadow(GUILayoutUtility.GetRect(content, style, options), content, style, text, shadow, offset);
	}

	public static void DrawShadow(Rect rect, GUIContent content, GUIStyle style, Color text, Color shadow, Vector2 offset)
	{
		Color before = style.normal.textColor;
		style.normal.textColor = shadow;
		GUI.Label(new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height), content.text, style);
		style.normal.textColor = text;
		GUI.Label(rect, content.text, style);
		style.normal.textColor = before;
	}
}
