// Stand-in for the Unity engine (UnityEngine.dll): Input, Touch, TouchPhase, KeyCode (state set by the host). Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get { return position; } }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly List<Touch> _touches = new List<Touch>();
		static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		static readonly bool[] _mouse = new bool[3], _mouseDown = new bool[3], _mouseUp = new bool[3];
		static Vector2 _lastTouchPos;

		internal static void Reset()
		{
			_touches.Clear(); _keysDown.Clear();
			for (int i = 0; i < 3; i++) _mouse[i] = _mouseDown[i] = _mouseUp[i] = false;
			mousePosition = Vector3.zero; _lastTouchPos = Vector2.zero;
		}
		// End of every frame: touches, key presses and mouse edges last one frame.
		internal static void EndFrame()
		{
			_touches.Clear(); _keysDown.Clear();
			for (int i = 0; i < 3; i++) _mouseDown[i] = _mouseUp[i] = false;
		}

		// ---- stand-in host API (not Unity's): the host sets the input for the next frame ----
		/// <summary>One touch (finger 0) for the next frame; it also moves the mouse and its button 0 as Unity does on a device.</summary>
		public static void SetTouch(Vector2 pos, TouchPhase phase)
		{
			var t = new Touch { fingerId = 0, position = pos, phase = phase, tapCount = 1, deltaTime = Time.deltaTime,
				deltaPosition = phase == TouchPhase.Began ? Vector2.zero : pos - _lastTouchPos };
			_lastTouchPos = pos;
			_touches.RemoveAll(x => x.fingerId == 0);
			_touches.Insert(0, t);
			SetMouse(pos, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
		}
		public static void ClearTouches() { _touches.Clear(); }
		/// <summary>Mouse position and button 0; pressing or releasing makes GetMouseButtonDown/Up true for the next frame.</summary>
		public static void SetMouse(Vector3 pos, bool down)
		{
			mousePosition = pos;
			if (down && !_mouse[0]) _mouseDown[0] = true;
			if (!down && _mouse[0]) _mouseUp[0] = true;
			_mouse[0] = down;
		}
		/// <summary>The key is down (GetKeyDown and GetKey) for the next frame only.</summary>
		public static void PressKey(KeyCode k) { _keysDown.Add(k); }

		// ---- Unity's API ----
		public static bool multiTouchEnabled { get; set; } = true;
		/// <summary>
		/// Fixed true; Unity asks the device.
		/// </summary>
		public static bool touchSupported { get { return true; } }
		/// <summary>
		/// Fixed false even while SetMouse feeds mouse state; Unity reports whether a mouse is
		/// connected.
		/// </summary>
		public static bool mousePresent { get { return false; } }
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return _touches.Count; } }
		public static Touch[] touches { get { return _touches.ToArray(); } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && _mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && _mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && _mouseUp[button]; }
		/// <summary>
		/// Reads the same set as GetKeyDown, so a key counts as held only in the frame it was
		/// pressed; Unity keeps GetKey true for as long as the key stays down.
		/// </summary>
		public static bool GetKey(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		/// <summary>
		/// Always false; Unity gives true in the frame the key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKey(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKey(k); }
		public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
		public static bool anyKey { get { return _keysDown.Count > 0 || _mouse[0]; } }
		public static bool anyKeyDown { get { return _keysDown.Count > 0 || _mouseDown[0]; } }
		/// <summary>
		/// This call and the four below it give 0 or false for any name; Unity reads axes and
		/// buttons from the project's input settings.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
		Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
	}
}
