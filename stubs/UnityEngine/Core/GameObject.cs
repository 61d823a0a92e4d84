// Stand-in for the Unity engine's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool asset;
		readonly Transform trans;

		/// <summary>
		/// This is a plain field, so any string can be set as a tag, while Unity's tag property
		/// throws when set to a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			Attach(trans);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
				Engine.behaviours.Add(mb);
		}

		public Transform transform
		{
			get { return trans; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeFlag; }
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && activeFlag && (trans.parentT == null ? !asset : trans.parentT.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeFlag == value)
				return;
			activeFlag = value;
			Engine.RefreshTree(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Subtree())
				g.activeFlag = state;
			Engine.RefreshTree(this);
		}

		internal List<GameObject> Subtree()
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(list, false);
			return list;
		}

		void AddSubtree(List<GameObject> list, bool activeOnly)
		{
			if (activeOnly && !activeInHierarchy)
				return;
			list.Add(this);
			foreach (Transform c in trans.children)
				c.gameObject.AddSubtree(list, activeOnly);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform))
				return trans;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in r.types)
					if (need != null && GetComponent(need) == null)
						AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb)
				Engine.Refresh(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<GameObject> objs = new List<GameObject>();
			AddSubtree(objs, !includeInactive);
			List<Component> found = new List<Component>();
			foreach (GameObject g in objs)
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject g in Engine.AllGameObjects)
			{
				if (!g.activeInHierarchy)
					continue;
				Transform t = g.trans;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && parts[i] == t.gameObject.name)
				{
					i--;
					if (i >= 0 && (i > 0 || !rooted))
						t = t.parentT;
				}
				if (i < 0 || (rooted && i == 0 && t.parentT == null))
					return g;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that no object carries, defined or not, gives an empty array here, and
		/// FindGameObjectWithTag then gives null, while Unity throws a UnityException for a tag not
		/// defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Engine.AllGameObjects)
				if (g.tag == tag && g.activeInHierarchy)
					found.Add(g);
			return found.ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}
}
