// Stand-in for the Unity engine's colliders (engine not available here): boxes and spheres placed by their transforms.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
					{
						return rb;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Computed from the transform even when the collider is disabled or its object is
		/// inactive, unlike Unity, which gives an empty box then.
		/// </summary>
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		// Spheres answer these from their core segment (Round); boxes override them.
		internal virtual Bounds WorldBounds()
		{
			Vector3 a, b;
			float r;
			Round(out a, out b, out r);
			return RoundBounds(a, b, r);
		}

		// The point of the collider nearest to p (p itself when p is inside).
		internal virtual Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 a, b;
			float r;
			Round(out a, out b, out r);
			return RoundClosest(p, a, b, r);
		}

		// Distance along a normalized ray to the surface, and the surface normal there.
		internal virtual bool RayTest(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
		{
			Vector3 a, b;
			float r;
			Round(out a, out b, out r);
			return RayRound(o, d, a, b, r, out dist, out normal);
		}

		// Spheres: the core segment a-b (a single point) and the radius. Boxes answer false.
		internal virtual bool Round(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = Vector3.zero;
			r = 0f;
			return false;
		}

		internal bool Contains(Vector3 p)
		{
			return (ClosestPoint(p) - p).sqrMagnitude < 1e-8f;
		}

		internal static Vector3 AbsScale(Transform t)
		{
			Vector3 s = t.lossyScale;
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}

		internal static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-10f)
			{
				return a;
			}
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
		}

		internal static Vector3 RoundClosest(Vector3 p, Vector3 a, Vector3 b, float r)
		{
			Vector3 q = OnSegment(p, a, b);
			Vector3 v = p - q;
			return v.sqrMagnitude <= r * r ? p : q + v.normalized * r;
		}

		internal static Bounds RoundBounds(Vector3 a, Vector3 b, float r)
		{
			Vector3 e = new Vector3(r, r, r);
			Bounds bb = new Bounds();
			bb.SetMinMax(Vector3.Min(a, b) - e, Vector3.Max(a, b) + e);
			return bb;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d);
			float h = b * b - (oc.sqrMagnitude - r * r);
			t = 0f;
			if (h < 0f)
			{
				return false;
			}
			h = Mathf.Sqrt(h);
			t = -b - h < 0f ? -b + h : -b - h;
			return t >= 0f;
		}

		// Ray against a capsule (a sphere when a == b): the two end spheres and the cylinder between.
		internal static bool RayRound(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float dist, out Vector3 normal)
		{
			dist = float.PositiveInfinity;
			float t;
			if (RaySphere(o, d, a, r, out t))
			{
				dist = t;
			}
			if (RaySphere(o, d, b, r, out t) && t < dist)
			{
				dist = t;
			}
			Vector3 ba = b - a, oa = o - a;
			float baba = ba.sqrMagnitude;
			if (baba > 1e-10f)
			{
				float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
				float k2 = baba - bard * bard;
				float k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
				float k0 = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
				float h = k1 * k1 - k2 * k0;
				if (k2 > 1e-10f && h >= 0f)
				{
					t = (-k1 - Mathf.Sqrt(h)) / k2;
					float y = baoa + t * bard;
					if (t >= 0f && y > 0f && y < baba && t < dist)
					{
						dist = t;
					}
				}
			}
			normal = Vector3.zero;
			if (float.IsPositiveInfinity(dist))
			{
				return false;
			}
			Vector3 p = o + d * dist;
			normal = (p - OnSegment(p, a, b)).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		void Frame(out Vector3 c, out Quaternion q, out Vector3 h)
		{
			c = transform.TransformPoint(center);
			q = transform.rotation;
			h = Vector3.Scale(size, AbsScale(transform)) * 0.5f;
			h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
		}

		internal override Bounds WorldBounds()
		{
			Vector3 c, h;
			Quaternion q;
			Frame(out c, out q, out h);
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			Vector3 e = new Vector3(
				Mathf.Abs(r.x) * h.x + Mathf.Abs(u.x) * h.y + Mathf.Abs(f.x) * h.z,
				Mathf.Abs(r.y) * h.x + Mathf.Abs(u.y) * h.y + Mathf.Abs(f.y) * h.z,
				Mathf.Abs(r.z) * h.x + Mathf.Abs(u.z) * h.y + Mathf.Abs(f.z) * h.z);
			return new Bounds(c, e * 2f);
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c, h;
			Quaternion q;
			Frame(out c, out q, out h);
			Vector3 l = Quaternion.Inverse(q) * (p - c);
			l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return c + q * l;
		}

		internal override bool RayTest(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			Vector3 c, h;
			Quaternion q;
			Frame(out c, out q, out h);
			Quaternion iq = Quaternion.Inverse(q);
			Vector3 o = iq * (origin - c), d = iq * dir;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity, sign = -1f;
			int axis = 0;
			dist = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < -h[i] || o[i] > h[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i], s = -1f;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
					s = 1f;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
					sign = s;
				}
				tmax = Mathf.Min(tmax, t2);
			}
			if (tmax < tmin || tmax < 0f)
			{
				return false;
			}
			Vector3 n = Vector3.zero;
			n[axis] = sign;
			dist = Mathf.Max(tmin, 0f);
			normal = q * n;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool Round(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = AbsScale(transform);
			a = b = transform.TransformPoint(center);
			r = radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			return true;
		}
	}
}
