// Stand-in for the Unity engine's Matrix4x4 (column vectors, m[row, col]) (engine not available here).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		// Column-major flat index (row + column * 4), the order the fields are laid out in.
		public float this[int index]
		{
			get => Unsafe.Add(ref m00, Index(index));
			set => Unsafe.Add(ref m00, Index(index)) = value;
		}

		static int Index(int i) => (uint)i < 16 ? i : throw new IndexOutOfRangeException("Invalid matrix index!");

		public float this[int row, int column]
		{
			get => this[row + column * 4];
			set => this[row + column * 4] = value;
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public void SetColumn(int i, Vector4 v)
		{
			for (int r = 0; r < 4; r++) this[r, i] = v[r];
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * new Vector3(s.x, 0f, 0f), u = q * new Vector3(0f, s.y, 0f), f = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.SetColumn(0, new Vector4(r.x, r.y, r.z, 0f));
			m.SetColumn(1, new Vector4(u.x, u.y, u.z, 0f));
			m.SetColumn(2, new Vector4(f.x, f.y, f.z, 0f));
			m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1f));
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}

		/// <summary>
		/// Compares all sixteen floats exactly, unlike Unity, which compares column by column with
		/// Vector4's approximate ==, so matrices that differ only by rounding are unequal here.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
		{
			for (int i = 0; i < 16; i++)
				if (a[i] != b[i]) return false;
			return true;
		}

		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !(a == b);
	}
}
