// Stand-in for the Unity engine's physics queries and rigidbodies (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		Acceleration = 5
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Collider collider { get; internal set; }

		public Rigidbody rigidbody
		{
			get { return collider != null ? collider.attachedRigidbody : null; }
		}

		public Transform transform
		{
			get
			{
				Rigidbody rb = rigidbody;
				return rb != null ? rb.transform : collider != null ? collider.transform : null;
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }

		public Rigidbody rigidbody
		{
			get { return collider.attachedRigidbody; }
		}

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return rigidbody != null ? rigidbody.transform : collider.transform; }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>
		/// Held but never applied by Step, so the body never turns, unlike Unity, where angular
		/// velocity rotates it each physics step.
		/// </summary>
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		Vector3 pendingAccel;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			float m = Mathf.Max(mass, 1e-7f);
			switch (mode)
			{
				case ForceMode.Force: pendingAccel += force / m; break;
				case ForceMode.Acceleration: pendingAccel += force; break;
				case ForceMode.Impulse: velocity += force / m; break;
				default: velocity += force; break;
			}
		}

		// The force falls off linearly with the distance from the explosion to the nearest point of
		// the body's colliders, and is nothing beyond the radius.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			float dist = Vector3.Distance(position, explosionPosition);
			foreach (Collider c in Physics.Colliders(-1))
			{
				if (c.attachedRigidbody == this)
				{
					dist = Mathf.Min(dist, Vector3.Distance(c.ClosestPoint(explosionPosition), explosionPosition));
				}
			}
			if (explosionRadius > 0f && dist > explosionRadius)
			{
				return;
			}
			Vector3 dir = position - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.sqrMagnitude < 1e-10f ? Vector3.up : dir.normalized;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce(dir * explosionForce * scale, mode);
		}

		// One physics step: gravity, pending forces and drag change the velocity, the body moves, and
		// coming down onto a solid collider sets it on top of it and stops it.
		internal void Step(float dt, List<Collider> cols, List<Rigidbody> owners)
		{
			if (isKinematic)
			{
				pendingAccel = Vector3.zero;
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * dt;
			}
			velocity += pendingAccel * dt;
			pendingAccel = Vector3.zero;
			if (drag > 0f)
			{
				velocity *= Mathf.Clamp01(1f - drag * dt);
			}
			if (velocity == Vector3.zero)
			{
				return;
			}
			transform.position += velocity * dt;
			if (velocity.y > 0f)
			{
				return;
			}
			float lift = -1f;
			for (int i = 0; i < cols.Count; i++)
			{
				if (owners[i] != this || cols[i].isTrigger)
				{
					continue;
				}
				Bounds own = cols[i].bounds;
				for (int j = 0; j < cols.Count; j++)
				{
					if (owners[j] == this || cols[j].isTrigger)
					{
						continue;
					}
					Bounds other = cols[j].bounds;
					if (own.center.y >= other.max.y && Physics.Overlap(cols[i], cols[j], own, other))
					{
						lift = Mathf.Max(lift, other.max.y - own.min.y);
					}
				}
			}
			if (lift >= 0f)
			{
				transform.position += Vector3.up * lift;
				velocity = Vector3.zero;
			}
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Enabled colliders on active objects whose layer is in the mask.
		internal static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.AllGameObjects)
			{
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0)
				{
					continue;
				}
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c.enabled)
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// Colliders that contain the ray's origin are not hit. Nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Vector3 o = ray.origin, d = ray.direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				float t;
				Vector3 n;
				if (!c.Contains(o) && c.RayTest(o, d, out t, out n) && t <= distance)
				{
					hits.Add(new RaycastHit { collider = c, point = o + d * t, normal = n, distance = t });
				}
			}
			// Sorted nearest first here, while Unity documents no order for RaycastAll results.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(origin, origin, radius, direction, maxDistance, layerMask);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(point1, point2, radius, direction, maxDistance, layerMask);
		}

		// A sphere swept along a-b (a capsule) moved along dir: each collider it touches, at the first
		// distance it touches (0 for colliders it overlaps at the start), nearest first.
		static RaycastHit[] Sweep(Vector3 a, Vector3 b, float r, Vector3 dir, float maxDistance, int layerMask)
		{
			Vector3 d = dir.normalized;
			// An infinite or larger distance is cut to 1000 units, so colliders beyond that along
			// the sweep are never reported, which Unity does not do.
			float max = Mathf.Min(maxDistance, 1000f);
			Bounds swept = Collider.RoundBounds(a, b, r);
			swept.Encapsulate(Collider.RoundBounds(a + d * max, b + d * max, r));
			float step = Mathf.Max(Mathf.Max(r * 0.5f, max / 200f), 0.01f);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				if (!swept.Intersects(c.bounds))
				{
					continue;
				}
				float hitAt = -1f, prev = 0f;
				if (Touches(c, a, b, r))
				{
					hitAt = 0f;
				}
				for (float t = step; hitAt < 0f && prev < max; t += step)
				{
					float tt = Mathf.Min(t, max);
					if (Touches(c, a + d * tt, b + d * tt, r))
					{
						float lo = prev, hi = tt;
						for (int k = 0; k < 8; k++)
						{
							float mid = (lo + hi) * 0.5f;
							if (Touches(c, a + d * mid, b + d * mid, r))
							{
								hi = mid;
							}
							else
							{
								lo = mid;
							}
						}
						hitAt = hi;
					}
					prev = tt;
				}
				if (hitAt < 0f)
				{
					continue;
				}
				Vector3 point, sample;
				Nearest(c, a + d * hitAt, b + d * hitAt, r, out point, out sample);
				Vector3 n = sample - point;
				// For a collider overlapped at the start this still gives its nearest point and a
				// computed normal, where Unity returns the zero vector as the point and a normal
				// opposite the sweep direction.
				hits.Add(new RaycastHit { collider = c, point = point, normal = n.sqrMagnitude > 1e-10f ? n.normalized : -d, distance = hitAt });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		// Distance from the collider to the segment a-b, sampled at spacing below the radius.
		static float Nearest(Collider c, Vector3 a, Vector3 b, float r, out Vector3 point, out Vector3 sample)
		{
			int n = Mathf.Min(64, Mathf.CeilToInt(Vector3.Distance(a, b) / Mathf.Max(r * 0.5f, 0.05f)));
			float best = float.PositiveInfinity;
			point = sample = a;
			for (int i = 0; i <= n; i++)
			{
				Vector3 s = n == 0 ? a : Vector3.Lerp(a, b, i / (float)n);
				Vector3 p = c.ClosestPoint(s);
				float dd = Vector3.Distance(p, s);
				if (dd < best)
				{
					best = dd;
					point = p;
					sample = s;
				}
			}
			return best;
		}

		static bool Touches(Collider c, Vector3 a, Vector3 b, float r)
		{
			Vector3 p, s;
			return Nearest(c, a, b, r, out p, out s) <= r + 1e-4f;
		}

		// Boxes overlap when their world bounds do; a sphere is tested along its core.
		internal static bool Overlap(Collider x, Collider y, Bounds bx, Bounds by)
		{
			if (!bx.Intersects(by))
			{
				return false;
			}
			Vector3 a, b;
			float r;
			if (x.Round(out a, out b, out r))
			{
				return Touches(y, a, b, r);
			}
			if (y.Round(out a, out b, out r))
			{
				return Touches(x, a, b, r);
			}
			return true;
		}
	}
}
