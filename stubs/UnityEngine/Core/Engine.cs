// Stand-in for the Unity engine's player loop: settings, frame runner, lifecycle messages, SendMessage, coroutines, Invoke, Destroy and Instantiate (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class InvokeEntry
		{
			public MonoBehaviour mb;
			public string name;
			public double due;
			public float rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static int suspend;
		static bool loading;
		const double Eps = 1e-5;

		static string Env(string key, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(key);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		public static string PrefsFile { get { return Env("GAME_PREFS_FILE", "prefs.txt"); } }
		public static string DeviceId { get { return Env("GAME_DEVICE_ID", "device-1"); } }
		public static int RandomSeed { get { return int.Parse(Env("GAME_RANDOM_SEED", "1")); } }
		public static string ScreenSize { get { return Env("GAME_SCREEN", "800x480"); } }
		public static string ResourcesFolder { get { return Env("GAME_RESOURCES", Path.Combine(AppContext.BaseDirectory, "Resources")); } }
		public static string DataPath { get { return Env("GAME_DATA_PATH", Path.GetFullPath("data")); } }
		public static float FrameTime = 1f / 30f;

		public static IEnumerable<GameObject> AllGameObjects
		{
			get
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && !g.transform.root.gameObject.asset)
						yield return g;
			}
		}

		// While true, Awake/OnEnable wait; setting it back to false runs them for everything built meanwhile (scene loading).
		public static bool Loading
		{
			get { return loading; }
			set
			{
				loading = value;
				if (!value)
					foreach (MonoBehaviour mb in behaviours.ToArray())
						Refresh(mb);
			}
		}

		public static void Frame()
		{
			Input.NextFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.enableSent && !mb.destroyed)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			// FixedUpdate and the physics step run exactly once per frame here, and not at all
			// while timeScale is zero; Unity runs as many fixed steps as the elapsed time calls
			// for, which can be zero or several.
			if (Time.timeScale > 0f)
			{
				Phase("FixedUpdate");
				WorldStep.FixedStep();
			}
			Phase("Update");
			RunCoroutines();
			RunInvokes();
			Phase("LateUpdate");
			WorldStep.BeginGUI();
			// OnGUI gets one call per frame here, and it comes before OnPostRender; Unity calls
			// OnGUI several times a frame, once for layout and once for each event and repaint,
			// and only after the cameras have rendered.
			Phase("OnGUI");
			// Destroyed objects are gone before the cameras render, as in the engine.
			for (int pass = 0; pass < 10; pass++)
			{
				List<Object> due = new List<Object>();
				pendingDestroys.RemoveAll(p =>
				{
					if (p.Value > Time.t + Eps)
						return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0)
					break;
				foreach (Object o in due)
					DestroyNow(o);
			}
			foreach (GameObject g in objects.ToArray())
			{
				Camera cam = g.activeInHierarchy ? g.GetComponent<Camera>() : null;
				if (cam == null || !cam.enabled)
					continue;
				Camera.current = cam;
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.enableSent)
						Send(mb, "OnPostRender");
				Camera.current = null;
			}
			Time.frameCount++;
			Time.t += Time.deltaTime;
			Time.rt += FrameTime;
		}

		static void Phase(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.enableSent && !mb.destroyed)
					Send(mb, message);
		}

		// Awake on first activation; OnEnable/OnDisable when "enabled and active in hierarchy" changes.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.dying || !mb.gameObject.activeInHierarchy)
				mb.StopAllCoroutines();
			if (loading || suspend > 0 || mb.destroyed)
				return;
			bool live = !mb.dying && mb.gameObject.activeInHierarchy;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				live = !mb.dying && !mb.destroyed && mb.gameObject.activeInHierarchy;
			}
			bool on = live && mb.enabled;
			if (on && !mb.enableSent)
			{
				mb.enableSent = true;
				Send(mb, "OnEnable");
			}
			else if (!on && mb.enableSent)
			{
				mb.enableSent = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb)
					Refresh(mb);
			foreach (Transform t in g.transform.children.ToArray())
				RefreshTree(t.gameObject);
		}

		// Methods of that name declared on the script type or its bases (below MonoBehaviour), public or private; the most derived of each signature.
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => SameParams(x, m)))
						list.Add(m);
			found = list.ToArray();
			methodCache[(type, name)] = found;
			return found;
		}

		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length)
				return false;
			for (int i = 0; i < pa.Length; i++)
				if (pa[i].ParameterType != pb[i].ParameterType)
					return false;
			return true;
		}

		internal static bool Send(Component target, string name)
		{
			foreach (MethodInfo m in Methods(target.GetType(), name))
				if (m.GetParameters().Length == 0)
				{
					Call(target, m, null);
					return true;
				}
			return false;
		}

		internal static void Call(Component target, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator e && target is MonoBehaviour mb)
					StartCoroutine(mb, e);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}

		internal static bool SendMessage(GameObject g, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			if (g.activeInHierarchy)
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour))
						continue;
					MethodInfo pick = null, none = null;
					foreach (MethodInfo m in Methods(c.GetType(), name))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0)
							none = m;
						else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value)))
							pick = m;
					}
					if (value == null && none != null)
						pick = none;
					if (pick == null)
						pick = none;
					if (pick == null)
						continue;
					received = true;
					Call(c, pick, pick.GetParameters().Length == 0 ? null : new object[] { value });
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return received;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			Step(co);
			if (!co.done)
			{
				mb.coroutines.RemoveAll(c => c.done);
				mb.coroutines.Add(co);
				coroutines.Add(co);
			}
			return co;
		}

		static void Step(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			co.waitOn = null;
			co.waitUntil = -1;
			while (!co.done)
			{
				if (co.stack.Count == 0)
				{
					co.done = true;
					return;
				}
				IEnumerator e = co.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				if (y is WaitForSeconds w)
					co.waitUntil = Time.t + w.seconds;
				else
					co.waitOn = y;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.waitUntil >= 0)
				return Time.t + Eps >= co.waitUntil;
			if (co.waitOn is Coroutine c)
				return c.done;
			if (co.waitOn != null && !(co.waitOn is YieldInstruction))
			{
				PropertyInfo p = co.waitOn.GetType().GetProperty("isDone");
				return p == null || (bool)p.GetValue(co.waitOn);
			}
			// A YieldInstruction other than WaitForSeconds or a Coroutine is ready at the next
			// pass after Update in this stub; in Unity, WaitForEndOfFrame resumes at the end of
			// the frame and WaitForFixedUpdate after the next FixedUpdate.
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.stepFrame != Time.frameCount && !co.owner.destroyed && Ready(co))
					Step(co);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.mb.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				if (e.due > Time.t + Eps || !invokes.Contains(e))
					continue;
				if (e.rate > 0f)
					e.due += e.rate;
				else
					invokes.Remove(e);
				if (!Send(e.mb, e.name))
					Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o)
				return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			List<GameObject> gos = o is GameObject g ? g.Subtree() : new List<GameObject>();
			List<Component> comps = new List<Component>();
			foreach (GameObject x in gos)
				comps.AddRange(x.components);
			if (o is Component single)
				comps.Add(single);
			foreach (Component c in comps)
				if (c is MonoBehaviour mb)
				{
					mb.dying = true;
					Refresh(mb);
				}
			foreach (Component c in comps)
				if (c is MonoBehaviour mb && mb.awoken)
					Send(mb, "OnDestroy");
			if (o is GameObject root && root.transform.parentT != null)
				root.transform.parentT.children.Remove(root.transform);
			if (o is Component comp)
				comp.gameObject.components.Remove(comp);
			foreach (Component c in comps)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb)
					behaviours.Remove(mb);
			}
			foreach (GameObject x in gos)
			{
				x.destroyed = true;
				objects.Remove(x);
			}
			o.destroyed = true;
		}

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original)
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject dst;
			suspend++;
			try
			{
				dst = CopyTree(src, null, map);
				// Every non-primitive, non-enum field of each copied script is carried over here,
				// private ones included, and references into the copied tree are pointed at their
				// copies. Unity's Instantiate copies only serialized fields and leaves the rest at
				// the clone's own initial values. Dictionary, HashSet and Queue fields are not
				// serialized by Unity, but here they come out as new collections that hold the
				// original's entries.
				foreach (KeyValuePair<object, object> pair in map)
					if (pair.Value is Component c && !(c is Transform))
						for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
							foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
								if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
								{
									object v = f.GetValue(c), nv = Remap(v, map);
									if (!ReferenceEquals(v, nv))
										f.SetValue(c, nv);
								}
				dst.name = src.name + "(Clone)";
				dst.transform.localPosition = placed ? position : src.transform.position;
				dst.transform.localRotation = placed ? rotation : src.transform.rotation;
			}
			finally
			{
				suspend--;
			}
			RefreshTree(dst);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeFlag = src.activeFlag;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null)
			{
				g.transform.parentT = parent;
				parent.children.Add(g.transform);
			}
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					Component copy = (Component)c.CloneRaw();
					copy.ResetClone();
					g.Attach(copy);
					map[c] = copy;
				}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string)
				return v;
			if (v is Object)
				return map.TryGetValue(v, out object m) ? m : v;
			Type type = v.GetType();
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1 && !type.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++)
						copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (!type.IsGenericType)
				return v;
			Type def = type.GetGenericTypeDefinition();
			if (def == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object x in (IList)v)
					list.Add(Remap(x, map));
				return list;
			}
			if (def == typeof(Dictionary<,>))
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry x in (IDictionary)v)
					d[x.Key] = x.Value;
				return d;
			}
			if (def == typeof(HashSet<>) || def == typeof(Queue<>))
				return Activator.CreateInstance(type, v);
			return v;
		}
	}
}
