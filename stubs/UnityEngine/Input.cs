// Stand-in for Unity's engine (UnityEngine.Input, KeyCode, Touch, TouchPhase): input comes from the host, queued for the next frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space = 32,
		A = 97,
		D = 100,
		L = 108,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase
	{
		Began = 0,
		Ended = 3
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		static readonly List<List<Action>> queue = new List<List<Action>>();  // [0]: the next frame
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly bool[] buttonsDown = new bool[3], buttonsUp = new bool[3];
		static readonly List<Touch> touchList = new List<Touch>();
		static float scroll;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }

		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return buttonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonsUp[button]; }

		// Only the mouse wheel is fed (Scroll); other axes are always at rest.
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scroll : 0f; }

		// Host: the mouse wheel turns by amount next frame (the axis "Mouse ScrollWheel" for that frame).
		public static void Scroll(float amount) { Queue(0, () => scroll = amount); }

		// Host: the key goes down next frame (held for that frame).
		public static void PressKey(KeyCode key) { Queue(0, () => keysDown.Add(key)); }

		// Host: next frame, the mouse is at (x, y) pixels and the button goes down (down true) or up.
		public static void SetMouse(int button, bool down, float x, float y) { Queue(0, () => SetMouseNow(button, down, x, y)); }

		// Host: a click: down next frame, up the frame after.
		public static void Click(int button, float x, float y)
		{
			SetMouse(button, true, x, y);
			Queue(1, () => SetMouseNow(button, false, x, y));
		}

		// Host: a finger touches (x0, y0) next frame and lifts at (x1, y1) the frame after. As on a phone, the
		// touch also moves mouse button 0.
		public static void Swipe(float x0, float y0, float x1, float y1)
		{
			Queue(0, () => { touchList.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x0, y0) }); SetMouseNow(0, true, x0, y0); });
			Queue(1, () => { touchList.Add(new Touch { phase = TouchPhase.Ended, position = new Vector2(x1, y1) }); SetMouseNow(0, false, x1, y1); });
		}

		// Host: a tap at (x, y): touch began next frame, ended the frame after.
		public static void Tap(float x, float y) { Swipe(x, y, x, y); }

		internal static void SetMouseNow(int button, bool down, float x, float y)
		{
			mousePosition = new Vector3(x, y, 0f);
			if (down) buttonsDown[button] = true;
			else buttonsUp[button] = true;
		}

		internal static void Queue(int frame, Action change)
		{
			while (queue.Count <= frame) queue.Add(new List<Action>());
			queue[frame].Add(change);
		}

		internal static void BeginFrame()
		{
			keysDown.Clear();
			touchList.Clear();
			scroll = 0f;
			Array.Clear(buttonsDown, 0, 3);
			Array.Clear(buttonsUp, 0, 3);
			if (queue.Count == 0) return;
			List<Action> now = queue[0];
			queue.RemoveAt(0);
			foreach (Action a in now) a();
		}

		internal static void Reset()
		{
			queue.Clear();
			BeginFrame();
			mousePosition = Vector3.zero;
		}
	}
}
