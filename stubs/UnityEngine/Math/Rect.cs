// Stand-in for the Unity engine's Rect value type (engine not available here).
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

		public Vector2 center
		{
			get => new Vector2(x + width / 2f, y + height / 2f);
			set
			{
				x = value.x - width / 2f;
				y = value.y - height / 2f;
			}
		}

		// Setting a min edge keeps the opposite edge where it was.
		public float xMin
		{
			get => x;
			set
			{
				float max = xMax;
				x = value;
				width = max - x;
			}
		}

		public float yMin
		{
			get => y;
			set
			{
				float max = yMax;
				y = value;
				height = max - y;
			}
		}

		public float xMax
		{
			get => x + width;
			set => width = value - x;
		}

		public float yMax
		{
			get => y + height;
			set => height = value - y;
		}

		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => Contains(new Vector2(p.x, p.y));

		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
		}
	}
}
