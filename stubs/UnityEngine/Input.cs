// Stand-in for Unity's UnityEngine.Input: the host sets the mouse buttons and presses keys; no touch screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] s_Mouse = new bool[3];
		static readonly bool[] s_MousePrev = new bool[3];
		static HashSet<KeyCode> s_Queued = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();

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

		public static bool GetMouseButtonDown(int button)
		{
			return s_Mouse[button] && !s_MousePrev[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_Mouse[button] && s_MousePrev[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_Keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Keys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_PrevKeys.Contains(key) && !s_Keys.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return GetKey(KeyFromName(name));
		}

		public static bool GetKeyDown(string name)
		{
			return GetKeyDown(KeyFromName(name));
		}

		public static bool GetKeyUp(string name)
		{
			return GetKeyUp(KeyFromName(name));
		}

		// Unity's key names: one character is its own key ("r", "\\", "1"), else a word.
		static KeyCode KeyFromName(string name)
		{
			if (name.Length == 1)
				return (KeyCode)char.ToLowerInvariant(name[0]);
			switch (name)
			{
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
			}
			return KeyCode.None;
		}

		internal static void BeginFrame()
		{
			s_PrevKeys = s_Keys;
			s_Keys = s_Queued;
			s_Queued = new HashSet<KeyCode>();
		}

		internal static void EndFrame()
		{
			Array.Copy(s_Mouse, s_MousePrev, s_Mouse.Length);
		}

		internal static void Reset()
		{
			Array.Clear(s_Mouse);
			Array.Clear(s_MousePrev);
			s_Queued.Clear();
			s_Keys.Clear();
			s_PrevKeys.Clear();
		}
	}
}
