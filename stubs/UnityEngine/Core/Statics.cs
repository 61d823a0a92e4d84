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
		public const int NeverSleep = -1;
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

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)(Rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));
		}

		public static float value
		{
			get { return Range(0f, 1f); }
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Engine.DeviceId; } }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		WP8Player = 20
	}

	public static class Application
	{
		public static bool runInBackground { get; set; }
		public static bool isEditor { get { return false; } }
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

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.Quit();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Log("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Log("Exception: " + exception);
		}
	}
}
