// Replacement for the SmartFox 2X client API (Sfs2X.Exceptions, Sfs2X.Logging, Sfs2X.Util): request errors, the client log and our own JSON wire form of typed values.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Sfs2X.Entities.Data;

namespace Sfs2X.Exceptions
{
	// Thrown by a request that lacks what it needs; SmartFox.Send catches it and logs it.
	public class SFSValidationError : Exception
	{
		public SFSValidationError(string message) : base(message)
		{
		}
	}
}

namespace Sfs2X.Logging
{
	public class Logger
	{
		public bool EnableConsoleTrace;

		public void Debug(string message)
		{
			if (EnableConsoleTrace)
				UnityEngine.Debug.Log("[SFS] " + message);
		}

		public void Warn(string message)
		{
			UnityEngine.Debug.LogWarning("[SFS] " + message);
		}
	}
}

namespace Sfs2X.Util
{
	// A typed value is {"t": tag, "v": value}; an SFSObject is a JSON object of typed values.
	internal static class Wire
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static readonly string[] tags = { "b", "i", "l", "f", "d", "u", "b[]", "i[]", "l[]", "f[]", "d[]", "u[]" };
		static readonly Type[] types = { typeof(bool), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string),
			typeof(bool[]), typeof(int[]), typeof(long[]), typeof(float[]), typeof(double[]), typeof(string[]) };

		public static JsonObject EncodeValue(object v)
		{
			if (v == null)
				return new JsonObject { ["t"] = "n" };
			if (v is SFSObject)
				return new JsonObject { ["t"] = "o", ["v"] = Encode((SFSObject)v) };
			int i = Array.IndexOf(types, v.GetType());
			if (i < 0)
				throw new Sfs2X.Exceptions.SFSValidationError("Unsupported value type: " + v.GetType());
			return new JsonObject { ["t"] = tags[i], ["v"] = JsonSerializer.SerializeToNode(v, types[i], options) };
		}

		public static object DecodeValue(JsonNode n)
		{
			string t = (string)n["t"];
			if (t == "n")
				return null;
			if (t == "o")
				return Decode(n["v"]);
			return n["v"].Deserialize(types[Array.IndexOf(tags, t)], options);
		}

		public static JsonObject Encode(ISFSObject obj)
		{
			JsonObject j = new JsonObject();
			if (obj != null)
				foreach (var kv in ((SFSObject)obj).data)
					j[kv.Key] = EncodeValue(kv.Value);
			return j;
		}

		public static SFSObject Decode(JsonNode n)
		{
			SFSObject obj = new SFSObject();
			if (n != null)
				foreach (var kv in n.AsObject())
					obj.data[kv.Key] = DecodeValue(kv.Value);
			return obj;
		}
	}
}
