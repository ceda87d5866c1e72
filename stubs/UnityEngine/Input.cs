// Stand-in for UnityEngine's Input, KeyCode, Event, Screen, Resolution, QualitySettings and PlayerPrefs.
// Keys and axes are set by the host or a test (Input.SetKey, Input.SetAxis); PlayerPrefs is held in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, BackQuote, F, G, Tab }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> pressedThisFrame = new HashSet<string>();
		static readonly HashSet<string> releasedThisFrame = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		// Called with each key as it goes down, so cInput can take it for a binding that waits for a key.
		public static Action<string> onKeyDown;

		public static void SetKey(string key, bool down)
		{
			if (down && held.Add(key)) { pressedThisFrame.Add(key); if (onKeyDown != null) onKeyDown(key); }
			if (!down && held.Remove(key)) releasedThisFrame.Add(key);
		}
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void Reset() { held.Clear(); axes.Clear(); EndFrame(); }
		internal static void EndFrame() { pressedThisFrame.Clear(); releasedThisFrame.Clear(); }

		/// <summary>
		/// Any string counts as a key name here, where Unity throws for a key name it does not
		/// know.
		/// </summary>
		public static bool GetKey(string key) { return held.Contains(key); }
		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(string key) { return pressedThisFrame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressedThisFrame.Contains(key.ToString()); }
		public static bool GetKeyUp(string key) { return releasedThisFrame.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 here, where Unity throws for an axis that is not set
		/// up in its input settings.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
	}

	public class Event
	{
		public char character;
		public bool command, control;
		public static Event current = new Event();
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen, lockCursor;
		public static Resolution[] resolutions = { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		/// <summary>
		/// The new size takes effect at once here, where Unity switches the resolution only after
		/// the current frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class QualitySettings
	{
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int level = 3;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class PlayerPrefs
	{
		public static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
	}
}
