// Stand-in for the Unity engine's Resources: assets read from a folder (a setting), blank placeholders for missing ones (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly string[] imageExts = { ".png", ".jpg", ".jpeg" };

		// The host hands in assets it builds in code (prefabs); a GameObject given here leaves the scene and becomes a template.
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject g && !g.asset)
			{
				g.asset = true;
				Engine.RefreshTree(g);
			}
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = path.Replace('\\', '/');
			Type type = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
			string key = type == null ? path : path + "|" + type.FullName;
			if (assets.TryGetValue(path, out Object found) && (type == null || type.IsInstanceOfType(found)))
				return found;
			if (assets.TryGetValue(key, out found))
				return found;
			// A missing path still yields a placeholder object here, while Unity's Resources.Load
			// returns null, so code that checks the result for null will not see the failure.
			Object o = FromFile(path, type) ?? Placeholder(path, type);
			if (o != null)
				assets[assets.ContainsKey(path) ? key : path] = o;
			return o;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = path.Replace('\\', '/').TrimEnd('/');
			List<Object> list = new List<Object>();
			string dir = Path.Combine(Engine.ResourcesFolder, path);
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files)
					if (IsImage(f) && (systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(Texture2D))))
						list.Add(Load(path + "/" + Path.GetFileNameWithoutExtension(f), systemTypeInstance));
			}
			foreach (KeyValuePair<string, Object> p in assets)
				if (p.Key.StartsWith(path + "/") && p.Key.IndexOf('/', path.Length + 1) < 0 && p.Key.IndexOf('|') < 0 && !list.Contains(p.Value)
					&& (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(p.Value)))
					list.Add(p.Value);
			return list.ToArray();
		}

		static bool IsImage(string file)
		{
			return Array.IndexOf(imageExts, Path.GetExtension(file).ToLowerInvariant()) >= 0;
		}

		static Object FromFile(string path, Type type)
		{
			string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir) || (type != null && !type.IsAssignableFrom(typeof(Texture2D))))
				return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (IsImage(f) && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
				{
					Texture2D tex = new Texture2D(2, 2);
					tex.LoadImage(File.ReadAllBytes(f));
					tex.name = Path.GetFileName(path);
					return tex;
				}
			return null;
		}

		// A missing asset: a blank texture when asked for one (or when an untyped load looks into a folder of images), else an empty template GameObject.
		static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			bool imageFolder = type == null && Directory.Exists(dir) && Array.Exists(Directory.GetFiles(dir), IsImage);
			if (type != null && type.IsAssignableFrom(typeof(Texture2D)) || imageFolder)
				return new Texture2D(2, 2) { name = name };
			if (type == null || type == typeof(GameObject))
			{
				GameObject g = new GameObject(name);
				g.asset = true;
				return g;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = new GameObject(name);
				g.asset = true;
				return g.AddComponent(type);
			}
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			return null;
		}
	}
}
