/*
 * Builds the game scene (the thumbnail variant when the first argument is "thumbnails"), then
 * reads standard input line by line, echoing each command with "> " before running it. Run turns
 * each command either into simulated input stepped through Engine.Frame, or into a printout of the
 * scene, GUI or saved prefs. The one piece of shared state is s_touch. Every frame feeds it to
 * Input before stepping the engine, so commands set it and then call Frame. The loop ends when
 * input runs out or on "quit".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds the game scene in code and runs it frame by frame, reading one command a line
/// from standard input and printing what it shows.
/// </summary>
public static class Program
{
	/// <summary>
	/// The finger position fed to Input on each frame; null means no finger is down. Only tap and
	/// drag set it.
	/// </summary>
	static Vector2? s_touch = null;

	public static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "thumbnails")
			Scene.BuildThumbnails();
		else
			Scene.Build();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with "#" are skipped before they are echoed.
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (!Run(line))
				break;
		}
		return 0;
	}

	static float F(string s)
	{
		// Invariant culture makes "0.5" parse the same way whatever the machine's locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Frame()
	{
		Input.FeedTouch(s_touch);
		Engine.Frame();
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; ++i)
			Frame();
	}

	public static bool Run(string line)
	{
		// Arguments are read by position after splitting on runs of spaces, with no count check.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "frames":
				Frames(int.Parse(w[1]));
				break;
			case "wait":
			{
				Stopwatch clock = Stopwatch.StartNew();
				int n = 0;
				// Paces frames to real time: after n frames it sleeps until n times fixedDeltaTime
				// has passed. For example, with 0.02 after 5 frames the target is 100 ms; if 70 ms
				// have passed, it sleeps 30. When frames run slower than that, it never sleeps and
				// fewer frames run.
				while (clock.Elapsed.TotalSeconds < F(w[1]))
				{
					Frame();
					++n;
					int ahead = (int)(n * Time.fixedDeltaTime * 1000 - clock.ElapsedMilliseconds);
					if (ahead > 0)
						Thread.Sleep(ahead);
				}
				break;
			}
			case "tap":
				// Down for one frame, then released; the game reads its input in LateUpdate, so what a
				// tap does shows a frame later.
				s_touch = new Vector2(F(w[1]), F(w[2]));
				Frame();
				s_touch = null;
				Frames(2);
				break;
			case "drag":
			{
				Vector2 from = new Vector2(F(w[1]), F(w[2]));
				Vector2 to = new Vector2(F(w[3]), F(w[4]));
				// The finger is down at from for one frame, then moves in n even steps ending
				// exactly at to. For example, (0,0) to (100,0) with n 4 gives x of 25, 50, 75 and
				// 100.
				int n = Math.Max(1, int.Parse(w[5]));
				s_touch = from;
				Frame();
				for (int i = 1; i <= n; ++i)
				{
					s_touch = Vector2.Lerp(from, to, (float)i / n);
					Frame();
				}
				s_touch = null;
				Frames(2);
				break;
			}
			case "key":
			{
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				Input.FeedKey(key, true);
				// The key is held for the given number of frames (default 1), then one more frame
				// lets the game see the release.
				Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
				Input.FeedKey(key, false);
				Frame();
				break;
			}
			case "click":
			{
				GameObject obj = Find(w[1]);
				if (obj == null)
					Console.WriteLine("no active object " + w[1]);
				else
				{
					obj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					Frame();
				}
				break;
			}
			case "type":
			{
				GameObject obj = Find(w[1]);
				UILabel label = obj != null ? obj.GetComponentInChildren<UILabel>() : null;
				if (label == null)
					Console.WriteLine("no active input " + w[1]);
				else
				{
					// The text is the raw line after the object name, inner spaces kept: "type
					// SkinName my skin" gives "my skin". The search starts at the first space so
					// the command word is not matched.
					label.text = line.Substring(line.IndexOf(w[1], line.IndexOf(' ')) + w[1].Length).Trim();
					obj.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
					Frame();
				}
				break;
			}
			case "screen":
				Screen_();
				break;
			case "objects":
				// Substring(8) is everything after "objects ", so a name with spaces matches
				// whole; with no argument, every active object is printed.
				foreach (GameObject obj in Engine.AllGameObjects.Where(o => o.activeInHierarchy && (w.Length < 2 || o.name == line.Substring(8))))
					Console.WriteLine(Describe(obj));
				break;
			case "prefs":
				foreach (KeyValuePair<string, object> pref in PlayerPrefs.All.OrderBy(p => p.Key, StringComparer.Ordinal))
					Console.WriteLine(pref.Key + " = " + pref.Value);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command " + w[0]);
				break;
		}
		return true;
	}

	static GameObject Find(string name)
	{
		// Returns the first active object with that name; inactive ones never match.
		return Engine.AllGameObjects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
	}

	static string Describe(GameObject obj)
	{
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		string screen = string.Empty;
		// A screen position is added only for objects with a Collider when a main camera exists;
		// the cast drops depth.
		if (obj.GetComponent<Collider>() != null && Camera.main != null)
			screen = " screen " + (Vector2)Camera.main.WorldToScreenPoint(obj.transform.position);
		return path + " " + obj.transform.position + screen + " rot " + obj.transform.eulerAngles + " [" + string.Join(", ", obj.GetComponents<Component>().Select(c => c.GetType().Name)) + "]";
	}

	static void Screen_()
	{
		foreach (string drawn in GUIRecord.Lines)
			Console.WriteLine(drawn.Replace("\n", " / "));
		foreach (GameObject obj in Engine.AllGameObjects.Where(o => o.activeInHierarchy))
		{
			foreach (UILabel label in obj.GetComponents<UILabel>())
				if (label.enabled)
					Console.WriteLine("UILabel " + obj.name + ": " + label.text);
			UISprite sprite = obj.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled)
				Console.WriteLine("UISprite " + obj.name + ": fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
			GUIText guiText = obj.GetComponent<GUIText>();
			if (guiText != null && guiText.enabled)
				Console.WriteLine("GUIText " + obj.name + ": " + guiText.text);
			TextMesh textMesh = obj.GetComponent<TextMesh>();
			if (textMesh != null)
				Console.WriteLine("TextMesh " + obj.name + ": " + textMesh.text);
			GUITexture guiTexture = obj.GetComponent<GUITexture>();
			if (guiTexture != null && guiTexture.enabled)
				Console.WriteLine("GUITexture " + obj.name + " " + guiTexture.GetScreenRect());
		}
	}
}
