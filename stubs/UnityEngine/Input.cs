// Stand-in for Unity's UnityEngine.Input: the host sets the mouse buttons and presses keys; no touch screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] s_Mouse = new bool[3];
		static HashSet<KeyCode> s_Queued = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		public static bool touchSupported
		{
			get { return false; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		// For the host: press (true) or lift (false) a mouse button; it stays so until changed.
		public static void SetMouseButton(int button, bool down)
		{
			s_Mouse[button] = down;
		}

		// For the host: the key is down during the next frame only.
		public static void PressKey(KeyCode key)
		{
			s_Queued.Add(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_Mouse[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Keys.Contains(key);
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyFromName(name));
		}

		// Unity's key names: one character is its own key ("r", "\\", "1"); the game asks for no word names.
		static KeyCode KeyFromName(string name)
		{
			return name.Length == 1 ? (KeyCode)char.ToLowerInvariant(name[0]) : KeyCode.None;
		}

		internal static void BeginFrame()
		{
			s_Keys = s_Queued;
			s_Queued = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			Array.Clear(s_Mouse);
			s_Queued.Clear();
			s_Keys.Clear();
		}
	}
}
