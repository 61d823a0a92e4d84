// Stand-in for the Unity engine's PlayerPrefs, kept in a text file whose path is a setting (engine not available here).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null)
					return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(Engine.PrefsFile))
					foreach (string line in File.ReadAllLines(Engine.PrefsFile))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3)
							continue;
						string key = Unescape(f[1]), v = Unescape(f[2]);
						if (f[0] == "i")
							prefs[key] = int.Parse(v);
						else if (f[0] == "f")
							prefs[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else
							prefs[key] = v;
					}
				return prefs;
			}
		}

		public static IEnumerable<KeyValuePair<string, object>> All
		{
			get { return new List<KeyValuePair<string, object>>(Prefs); }
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float fv ? fv.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
				b.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(Engine.PrefsFile));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Engine.PrefsFile, b.ToString());
		}

		/// <summary>
		/// Every Set writes the whole file at once here, while Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Prefs[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	}
}
