// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIUtility, GUIStyle, GUISkin, Font) (engine not available here): what is drawn is recorded as text.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleLeft,
		MiddleCenter
	}

	// What GUI calls drew this frame, one line each, e.g. "Label [x,y,w,h] text" (GUI coordinates:
	// origin top left, in pixels).
	public static class GUIRecord
	{
		public static readonly List<string> Lines = new List<string>();
	}

	public class Font : Object
	{
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		public GUIStyleState()
		{
		}

		public GUIStyleState(GUIStyleState other)
		{
			background = other.background;
			textColor = other.textColor;
		}
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState(other.normal);
			hover = new GUIStyleState(other.hover);
			active = new GUIStyleState(other.active);
			font = other.font;
			alignment = other.alignment;
		}
	}

	public class GUISkin : Object
	{
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>
		/// Kept for callers but never used by Record, so tinting leaves no trace in GUIRecord,
		/// while Unity tints what it draws.
		/// </summary>
		public static Color color = Color.white;
		/// <summary>
		/// Never applied to recorded rectangles, so RotateAroundPivot leaves GUIRecord unchanged,
		/// whereas Unity draws each control through this matrix.
		/// </summary>
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin s_Skin;
		// Windows and scroll views: contents are placed relative to them and clipped by them.
		static readonly Stack<(Vector2, Rect)> s_Areas = new Stack<(Vector2, Rect)>();
		static Vector2 s_Offset;
		static Rect s_Clip;

		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = new GUISkin { name = "GameSkin" }); }
			set { s_Skin = value; }
		}

		internal static void BeginFrame()
		{
			GUIRecord.Lines.Clear();
			s_Areas.Clear();
			s_Offset = Vector2.zero;
			s_Clip = new Rect(0f, 0f, Screen.width, Screen.height);
			color = Color.white;
			matrix = Matrix4x4.identity;
		}

		static void Record(string kind, Rect r, string what)
		{
			Rect a = new Rect(r.x + s_Offset.x, r.y + s_Offset.y, r.width, r.height);
			if (a.xMax < s_Clip.xMin || a.xMin > s_Clip.xMax || a.yMax < s_Clip.yMin || a.yMin > s_Clip.yMax)
			{
				return;
			}
			GUIRecord.Lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0},{3:0},{4:0}] {5}", kind, a.x, a.y, a.width, a.height, what));
		}

		static void PushArea(Rect r, Vector2 scroll)
		{
			s_Areas.Push((s_Offset, s_Clip));
			Rect a = new Rect(r.x + s_Offset.x, r.y + s_Offset.y, r.width, r.height);
			s_Clip = Rect.MinMaxRect(Mathf.Max(a.xMin, s_Clip.xMin), Mathf.Max(a.yMin, s_Clip.yMin), Mathf.Min(a.xMax, s_Clip.xMax), Mathf.Min(a.yMax, s_Clip.yMax));
			s_Offset = new Vector2(a.x - scroll.x, a.y - scroll.y);
		}

		static void PopArea()
		{
			if (s_Areas.Count > 0)
			{
				(s_Offset, s_Clip) = s_Areas.Pop();
			}
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			// The style argument is ignored here; Unity lays out and draws the text with it.
			Record("Label", position, text);
		}

		// Touches reach the game through its own input code, so buttons never report a press.
		public static bool Button(Rect position, string text)
		{
			Record("Button", position, text);
			return false;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Button(position, text);
		}

		/// <summary>
		/// Never reports a hold, unlike Unity, which returns true in each frame the button is held
		/// down.
		/// </summary>
		public static bool RepeatButton(Rect position, string text)
		{
			Record("RepeatButton", position, text);
			return false;
		}

		public static bool RepeatButton(Rect position, string text, GUIStyle style)
		{
			return RepeatButton(position, text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null)
			{
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			Record("DrawTexture", position, image.name);
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", clientRect, text);
			PushArea(clientRect, Vector2.zero);
			func(id);
			PopArea();
			return clientRect;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, false, false);
		}

		// The scroll position is kept within the part of the view that can be scrolled to.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height));
			PushArea(position, scrollPosition - new Vector2(viewRect.x, viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			PopArea();
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
