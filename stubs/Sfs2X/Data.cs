// Replacement for the SmartFox 2X client API (Sfs2X.Entities.Data): typed key/value objects sent in messages.
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		int GetInt(string key);
		string GetUtfString(string key);
		int[] GetIntArray(string key);
		string[] GetUtfStringArray(string key);
	}

	// Values keep their CLR type (int, float, bool, string, arrays) so the wire form can keep it too.
	public class SFSObject : ISFSObject
	{
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		public void PutInt(string key, int val) { data[key] = val; }
		public void PutFloat(string key, float val) { data[key] = val; }
		public void PutBool(string key, bool val) { data[key] = val; }
		public void PutUtfString(string key, string val) { data[key] = val; }

		public int GetInt(string key) { return Get<int>(key); }
		public float GetFloat(string key) { return Get<float>(key); }
		public bool GetBool(string key) { return Get<bool>(key); }
		public string GetUtfString(string key) { return Get<string>(key); }
		public int[] GetIntArray(string key) { return Get<int[]>(key); }
		public string[] GetUtfStringArray(string key) { return Get<string[]>(key); }

		T Get<T>(string key)
		{
			object v;
			return data.TryGetValue(key, out v) ? (T)v : default(T);
		}
	}
}
