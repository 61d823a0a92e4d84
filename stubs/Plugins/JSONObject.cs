// Replacement for the asset-store JSONObject library: a small real JSON parser with the members the game's scripts use.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public bool b;

	public JSONObject()
	{
	}

	/// <summary>
	/// The strict argument is ignored here, so a bare value such as a number or a string still
	/// parses; the asset-store JSONObject, when strict is true, gives a NULL object for text that
	/// does not begin with '[' or '{'.
	/// </summary>
	public JSONObject(string text, bool strict = false)
	{
		int i = 0;
		try
		{
			Parse(text ?? string.Empty, ref i);
		}
		catch (System.Exception)
		{
			type = Type.NULL;
			list.Clear();
			keys.Clear();
		}
	}

	public JSONObject GetField(string name)
	{
		int k = keys.IndexOf(name);
		return type == Type.OBJECT && k >= 0 ? list[k] : null;
	}

	public Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		for (int k = 0; k < keys.Count && type == Type.OBJECT; k++)
			d[keys[k]] = list[k].type == Type.STRING ? list[k].str : list[k].ToString();
		return d;
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	void Write(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING: Quote(sb, str); break;
			case Type.NUMBER: sb.Append(str); break;
			case Type.BOOL: sb.Append(b ? "true" : "false"); break;
			case Type.NULL: sb.Append("null"); break;
			default:
				sb.Append(type == Type.OBJECT ? '{' : '[');
				for (int k = 0; k < list.Count; k++)
				{
					if (k > 0)
						sb.Append(',');
					if (type == Type.OBJECT)
					{
						Quote(sb, keys[k]);
						sb.Append(':');
					}
					list[k].Write(sb);
				}
				sb.Append(type == Type.OBJECT ? '}' : ']');
				break;
		}
	}

	static void Quote(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			if (c == '"' || c == '\\')
				sb.Append('\\').Append(c);
			else if (c < ' ')
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			else
				sb.Append(c);
		}
		sb.Append('"');
	}

	static void SkipSpace(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
			i++;
	}

	void Parse(string s, ref int i)
	{
		SkipSpace(s, ref i);
		char c = s[i];
		if (c == '{' || c == '[')
		{
			type = c == '{' ? Type.OBJECT : Type.ARRAY;
			char end = c == '{' ? '}' : ']';
			i++;
			SkipSpace(s, ref i);
			if (s[i] == end)
			{
				i++;
				return;
			}
			while (true)
			{
				if (type == Type.OBJECT)
				{
					SkipSpace(s, ref i);
					keys.Add(ReadString(s, ref i));
					SkipSpace(s, ref i);
					if (s[i++] != ':')
						throw new System.FormatException("':' expected");
				}
				JSONObject v = new JSONObject();
				v.Parse(s, ref i);
				list.Add(v);
				SkipSpace(s, ref i);
				c = s[i++];
				if (c == end)
					return;
				if (c != ',')
					throw new System.FormatException("',' expected");
			}
		}
		if (c == '"')
		{
			type = Type.STRING;
			str = ReadString(s, ref i);
		}
		else if (string.CompareOrdinal(s, i, "true", 0, 4) == 0 || string.CompareOrdinal(s, i, "false", 0, 5) == 0)
		{
			type = Type.BOOL;
			b = c == 't';
			i += b ? 4 : 5;
		}
		else if (string.CompareOrdinal(s, i, "null", 0, 4) == 0)
			i += 4;
		else
		{
			int start = i;
			while (i < s.Length && "+-.eE0123456789".IndexOf(s[i]) >= 0)
				i++;
			// Numbers keep their text in str here, and nothing parses it into a numeric value; the
			// asset-store JSONObject parses a number into its numeric field n instead.
			str = s.Substring(start, i - start);
			type = Type.NUMBER;
		}
	}

	static string ReadString(string s, ref int i)
	{
		if (s[i++] != '"')
			throw new System.FormatException("'\"' expected");
		StringBuilder sb = new StringBuilder();
		for (char c = s[i++]; c != '"'; c = s[i++])
		{
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			c = s[i++];
			switch (c)
			{
				case 'n': sb.Append('\n'); break;
				case 't': sb.Append('\t'); break;
				case 'r': sb.Append('\r'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
				default: sb.Append(c); break;
			}
		}
		return sb.ToString();
	}
}
