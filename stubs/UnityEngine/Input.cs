// Stands in for Unity's engine API: Input (keys, buttons, mouse buttons), fed by the host through UnityRuntime:
// a key or button pressed there (KeyCode.Mouse0 for a mouse click) is "down" for exactly one frame and "up" the frame after.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly List<string> queued = new List<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly HashSet<string> up = new HashSet<string>();

		internal static void Press(string name) { queued.Add(name); }

		internal static void BeginFrame()
		{
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			down.UnionWith(queued);
			queued.Clear();
		}

		internal static void Reset()
		{
			queued.Clear();
			down.Clear();
			up.Clear();
		}

		public static bool anyKeyDown { get { return down.Count > 0; } }

		public static bool GetKey(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		/// <summary>No mouse or stick moves here: every axis reads 0.</summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323
	}
}
