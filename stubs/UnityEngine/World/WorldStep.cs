// Stand-in for the Unity engine's physics and navigation step and GUI frame start (engine not available here), called by Engine.Frame.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class WorldStep
	{
		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) p, (Collider, Collider) q)
			{
				return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2);
			}

			public int GetHashCode((Collider, Collider) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
			}
		}

		static readonly PairComparer s_Comparer = new PairComparer();
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>(s_Comparer);

		// Sound sources start playing on awake, agents walk, bodies move, then contact messages go out.
		public static void FixedStep()
		{
			float dt = Time.deltaTime;
			List<GameObject> objects = new List<GameObject>(Engine.AllGameObjects);
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (AudioSource source in go.GetComponents<AudioSource>())
				{
					source.Wake();
				}
				foreach (NavMeshAgent agent in go.GetComponents<NavMeshAgent>())
				{
					if (agent.enabled)
					{
						agent.Step(dt);
					}
				}
			}
			List<Collider> cols = Physics.Colliders(-1);
			List<Rigidbody> owners = cols.ConvertAll(c => c.attachedRigidbody);
			foreach (GameObject go in objects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Rigidbody rb in go.GetComponents<Rigidbody>())
					{
						rb.Step(dt, cols, owners);
					}
				}
			}
			Contacts(cols, owners);
		}

		public static void BeginGUI()
		{
			GUI.BeginFrame();
		}

		static bool Dynamic(Rigidbody rb)
		{
			return rb != null && !rb.isKinematic;
		}

		static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		static void Contacts(List<Collider> cols, List<Rigidbody> owners)
		{
			Bounds[] bounds = cols.ConvertAll(c => c.bounds).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(s_Comparer);
			List<(string, Collider, Collider)> events = new List<(string, Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					Rigidbody ri = owners[i], rj = owners[j];
					if ((ri == null && rj == null) || ri == rj)
					{
						continue;
					}
					bool trigger = cols[i].isTrigger || cols[j].isTrigger;
					if ((!trigger && !Dynamic(ri) && !Dynamic(rj)) || !Physics.Overlap(cols[i], cols[j], bounds[i], bounds[j]))
					{
						continue;
					}
					(Collider, Collider) key = RuntimeHelpers.GetHashCode(cols[i]) <= RuntimeHelpers.GetHashCode(cols[j]) ? (cols[i], cols[j]) : (cols[j], cols[i]);
					now.Add(key);
					events.Add(((trigger ? "OnTrigger" : "OnCollision") + (s_Touching.Contains(key) ? "Stay" : "Enter"), key.Item1, key.Item2));
				}
			}
			foreach ((Collider, Collider) old in s_Touching)
			{
				if (!now.Contains(old) && Live(old.Item1) && Live(old.Item2))
				{
					events.Add(((old.Item1.isTrigger || old.Item2.isTrigger ? "OnTrigger" : "OnCollision") + "Exit", old.Item1, old.Item2));
				}
			}
			s_Touching = now;
			foreach ((string message, Collider a, Collider b) in events)
			{
				if (message.StartsWith("OnTrigger"))
				{
					Send(a, message, b);
					Send(b, message, a);
				}
				else
				{
					Send(a, message, MakeCollision(a, b));
					Send(b, message, MakeCollision(b, a));
				}
			}
		}

		static Collision MakeCollision(Collider self, Collider other)
		{
			// Each Collision here carries a single contact: the other collider's closest point to
			// this collider's bounds centre. Unity fills the contacts from the physics engine's
			// real contact points.
			ContactPoint contact = new ContactPoint { point = other.ClosestPoint(self.bounds.center) };
			return new Collision { collider = other, contacts = new ContactPoint[] { contact } };
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Send(Collider c, string message, object arg)
		{
			if (c == null)
			{
				return;
			}
			GameObject go = c.gameObject;
			Rigidbody rb = c.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb != null && rb.gameObject != go)
			{
				rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
