// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode, fed by the host each frame (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		X = 120,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		static Vector2? fed, prevFed;
		static Vector2 lastPos, mouseDelta;
		static float touchTime;
		static Touch[] current = new Touch[0];
		static readonly HashSet<KeyCode> fedKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), prevHeld = new HashSet<KeyCode>();

		// Host side: a position = one finger down there this frame; null = no finger.
		public static void FeedTouch(Vector2? position)
		{
			fed = position;
		}

		public static void FeedKey(KeyCode key, bool down)
		{
			if (down)
				fedKeys.Add(key);
			else
				fedKeys.Remove(key);
		}

		internal static void NextFrame()
		{
			prevHeld = held;
			held = new HashSet<KeyCode>(fedKeys);
			Vector2 prevPos = lastPos;
			mouseDelta = Vector2.zero;
			touchTime += Time.deltaTime;
			if (fed == null && prevFed == null)
				current = new Touch[0];
			else
			{
				Touch t = new Touch { fingerId = 0, position = fed ?? lastPos };
				if (prevFed == null)
					t.phase = TouchPhase.Began;
				else if (fed == null)
					t.phase = TouchPhase.Ended;
				else
					t.phase = fed.Value == prevFed.Value ? TouchPhase.Stationary : TouchPhase.Moved;
				if (t.phase != TouchPhase.Began)
				{
					t.deltaPosition = t.position - prevPos;
					mouseDelta = t.deltaPosition;
				}
				t.deltaTime = touchTime;
				if (t.phase != TouchPhase.Stationary)
					touchTime = 0f;
				lastPos = t.position;
				current = new[] { t };
			}
			prevFed = fed;
		}

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get { return lastPos; } }

		static bool Phase(int button, TouchPhase phase)
		{
			return button == 0 && current.Length > 0 && current[0].phase == phase;
		}

		/// <summary>
		/// Buttons other than 0 always give false here, unlike Unity, which also reports the right
		/// and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button)
		{
			return button == 0 && current.Length > 0 && current[0].phase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonDown(int button) { return Phase(button, TouchPhase.Began); }
		public static bool GetMouseButtonUp(int button) { return Phase(button, TouchPhase.Ended); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !prevHeld.Contains(key); }

		/// <summary>
		/// Unknown axis names give 0 here, while Unity throws an ArgumentException, and key axes
		/// jump straight to -1, 0 or 1 without Unity's smoothing.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal":
					return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical":
					return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
				case "Mouse X":
					return mouseDelta.x * 0.1f;
				case "Mouse Y":
					return mouseDelta.y * 0.1f;
			}
			return 0f;
		}
	}
}
