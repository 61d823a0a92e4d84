// Stand-in for the Unity engine's Time, Screen, Random, SystemInfo, Application and Debug (engine not available here).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double t, rt;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
		/// <summary>
		/// This follows deltaTime here, while in Unity it is a separate, settable step, 0.02
		/// seconds by default, used by physics and FixedUpdate.
		/// </summary>
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float time { get { return (float)t; } }
		public static float realtimeSinceStartup { get { return (float)rt; } }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		static int[] size;

		static int[] Size
		{
			get { return size ?? (size = Array.ConvertAll(Engine.ScreenSize.ToLowerInvariant().Split('x'), int.Parse)); }
		}

		public static int width { get { return Size[0]; } }
		public static int height { get { return Size[1]; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public static class Random
	{
		static System.Random rng;

		static System.Random Rng
		{
			get { return rng ?? (rng = new System.Random(Engine.RandomSeed)); }
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : Rng.Next(min, max);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Engine.DeviceId; } }
	}

	public enum RuntimePlatform
	{
		Android = 11,
		WP8Player = 20
	}

	public static class Application
	{
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Always Android here, whatever machine runs it, while Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string persistentDataPath
		{
			get
			{
				string p = Engine.DataPath;
				Directory.CreateDirectory(p);
				return p;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Log("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Log("Exception: " + exception);
		}
	}
}
