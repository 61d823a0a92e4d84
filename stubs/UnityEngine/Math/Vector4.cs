// Stand-in for the Unity engine's Vector4 value type (engine not available here).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		// Fields are laid out in index order.
		public float this[int index]
		{
			get => Unsafe.Add(ref x, Index(index));
			set => Unsafe.Add(ref x, Index(index)) = value;
		}

		static int Index(int i) => (uint)i < 4 ? i : throw new IndexOutOfRangeException("Invalid Vector4 index!");
		public float sqrMagnitude => Dot(this, this);

		public static float Dot(Vector4 a, Vector4 b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
		public static bool operator ==(Vector4 a, Vector4 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);

		public override string ToString() => "(" + Mathf.Join("F1", x, y, z, w) + ")";
	}
}
