/*
 * Stand-in for the engine's input, not the engine itself. The host sets axes, buttons, keys,
 * mouse buttons and the mouse position as a player would; a "down" event lasts for the frame in
 * which it was pressed and is cleared by Engine.Step at the end of that frame.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Space, Escape, Return, F8
	}

	public static class Input
	{
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		private static readonly HashSet<string> buttonsDown = new HashSet<string>();
		private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<int> mouseHeld = new HashSet<int>();

		public static Vector3 mousePosition;

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetButton(string buttonName) { return buttonsHeld.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }

		/// <summary>Host side: sets an axis value, kept until changed.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>Host side: presses (down this frame, then held) or releases a button.</summary>
		public static void SetButton(string buttonName, bool pressed)
		{
			if (pressed && buttonsHeld.Add(buttonName)) buttonsDown.Add(buttonName);
			if (!pressed) buttonsHeld.Remove(buttonName);
		}

		/// <summary>Host side: presses (down this frame, then held) or releases a key.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && keysHeld.Add(key)) keysDown.Add(key);
			if (!pressed) keysHeld.Remove(key);
		}

		/// <summary>Host side: holds or releases a mouse button.</summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed) mouseHeld.Add(button); else mouseHeld.Remove(button);
		}

		internal static void EndFrame()
		{
			buttonsDown.Clear();
			keysDown.Clear();
		}

		internal static void Reset()
		{
			axes.Clear();
			buttonsHeld.Clear();
			buttonsDown.Clear();
			keysHeld.Clear();
			keysDown.Clear();
			mouseHeld.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
