// Stand-in for Unity's runtime services: Time, Input (queued by the host), Screen, an orthographic
// Camera, Application (an Android player), PlayerPrefs kept in a file, Debug and GUI.Label.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32
	}

	public enum TouchPhase
	{
		Began = 0
	}

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		private static int queuedTouches;
		private static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		private static Touch[] frameTouches = new Touch[0];
		private static readonly List<KeyCode> frameKeys = new List<KeyCode>();

		public static bool multiTouchEnabled { get; set; }

		public static int touchCount { get { return frameTouches.Length; } }

		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

		public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }

		internal static void QueueTouch() { queuedTouches++; }

		internal static void QueueKey(KeyCode key) { queuedKeys.Add(key); }

		internal static void BeginFrame()
		{
			frameTouches = new Touch[queuedTouches];
			queuedTouches = 0;
			frameKeys.AddRange(queuedKeys);
			queuedKeys.Clear();
		}

		internal static void Clear()
		{
			frameTouches = new Touch[0];
			frameKeys.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 unless the host sets them, whereas Unity reports the actual screen
		/// size.
		/// </summary>
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	public class Camera : Behaviour
	{
		/// <summary>Half the visible world height, as Unity's orthographic camera.</summary>
		internal float orthographicSize = 5f;

		public Color backgroundColor { get; set; }

		/// <summary>
		/// Returns the first camera on any active object, whereas Unity's Camera.main returns the
		/// first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		private float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var centre = transform.position;
			return new Vector3(centre.x + (position.x - 0.5f) * 2f * orthographicSize * Aspect,
				centre.y + (position.y - 0.5f) * 2f * orthographicSize, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var centre = transform.position;
			float vx = (position.x - centre.x) / (2f * orthographicSize * Aspect) + 0.5f;
			float vy = (position.y - centre.y) / (2f * orthographicSize) + 0.5f;
			return new Vector3(vx * Screen.width, vy * Screen.height, position.z);
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		/// <summary>
		/// Always Android here, and the version always 1.0, where Unity reports the running
		/// platform and the app's own version.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string version { get { return "1.0"; } }

		public static void Quit() { Engine.QuitRequested = true; }

		public static void OpenURL(string url) { Engine.Print("[open url] " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("[log] " + message); }

		public static void LogError(object message) { Engine.Print("[error] " + message); }
	}

	/// <summary>
	/// Kept in a file: read when the host points it at the file, written on every change.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string path;

		internal static void Load(string file)
		{
			path = file;
			values.Clear();
			if (path == null || !File.Exists(path))
				return;
			foreach (var line in File.ReadAllLines(path))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				var key = Unescape(parts[0]);
				var text = Unescape(parts[2]);
				if (parts[1] == "i")
					values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[1] == "f")
					values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else
					values[key] = text;
			}
		}

		private static void Save()
		{
			if (path == null)
				return;
			var sb = new StringBuilder();
			foreach (var pair in values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString());
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		private static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		private static void Set(string key, object value)
		{
			values[key] = value;
			Save();
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (values.Remove(key))
				Save();
		}

		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
	}

	public enum TextAnchor
	{
		UpperLeft = 0
	}

	public enum FontStyle
	{
		Bold = 1
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
	}

	public static class GUI
	{
		internal static readonly List<string> labels = new List<string>();

		/// <summary>
		/// Only records the text and ignores position and style, whereas Unity draws the label.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}
}
