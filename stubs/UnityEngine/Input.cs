// Engine stand-in: input as the host feeds it each frame (mouse, touches, keys) and the immediate-mode
// GUI of the debug screens (nothing is laid out; a button is "clicked" when the host names its label).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightAlt = 307, LeftAlt = 308
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool button, wasButton;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), wasKeys = new HashSet<KeyCode>();
		static Touch[] frameTouches = new Touch[0];

		internal static void Reset() { mouse = Vector3.zero; button = wasButton = false; keys.Clear(); wasKeys.Clear(); frameTouches = new Touch[0]; }
		internal static void EndFrame()
		{
			wasButton = button;
			wasKeys.Clear(); wasKeys.UnionWith(keys);
			frameTouches = new Touch[0];
		}

		#region Fed by the host before a frame
		public static void SetMouse(Vector3 position, bool held) { mouse = position; button = held; }
		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		public static void SetTouches(params Touch[] touchesThisFrame) { frameTouches = touchesThisFrame; }
		#endregion

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && button && !wasButton; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && !button && wasButton; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !wasKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && wasKeys.Contains(key); }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
	}

	public class GUIStyle
	{
		public string name;
		public GUIStyle(string styleName) { name = styleName; }
		public static implicit operator GUIStyle(string str) { return new GUIStyle(str); }
	}

	public sealed class GUILayoutOption { }

	public static class GUIUtility
	{
		public static int hotControl { get; set; }
	}

	/// Buttons return true once after the host is told to click their label (`gui LABEL`).
	public static class GUI
	{
		static string click;
		/// The labels of the buttons drawn in the last frame.
		public static List<string> Labels { get; private set; } = new List<string>();
		static readonly List<string> drawing = new List<string>();
		public static void Click(string label) { click = label; }
		internal static bool Pressed(string label)
		{
			drawing.Add(label);
			if (click == null || label != click) return false;
			click = null;
			return true;
		}
		/// A click is for the frame after it is named: a label no button shows that frame clicks nothing.
		internal static void EndFrame() { click = null; Labels = new List<string>(drawing); drawing.Clear(); }
		public static bool Button(Rect position, string text) { return Pressed(text); }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
