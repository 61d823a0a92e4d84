// Replacement for NGUI's Localization (NGUI not available here): reads Localization.txt (KEY,Language1,Language2... per line) from the game's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mValues;
	static int mIndex = -1;

	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			Load();
			return mIndex < 0 ? null : mLanguages[mIndex];
		}
		set
		{
			Load();
			int index = Array.IndexOf(mLanguages, value);
			if (index < 0) return;
			mIndex = index;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] row;
		if (mIndex >= 0 && mValues.TryGetValue(key, out row) && mIndex < row.Length && row[mIndex].Length > 0) return row[mIndex];
		return key;
	}

	static void Load()
	{
		if (mValues != null) return;
		mValues = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		string path = Path.Combine(Engine.ResourcesFolder, "Localization.txt");
		if (!File.Exists(path))
		{
			Debug.Log("Localization: " + path + " not found");
			return;
		}
		string[] lines = File.ReadAllLines(path);
		for (int i = 0; i < lines.Length; ++i)
		{
			if (lines[i].Trim().Length == 0) continue;
			// Each line is split on every comma, so a quoted value that contains a comma is cut
			// apart here, unlike NGUI's CSV reader, which keeps quoted fields whole.
			string[] cells = lines[i].Split(',');
			string[] rest = new string[cells.Length - 1];
			Array.Copy(cells, 1, rest, 0, rest.Length);
			if (mLanguages.Length == 0) mLanguages = rest;
			else mValues[cells[0].Trim()] = rest;
		}
		if (mLanguages.Length == 0) return;
		mIndex = Math.Max(0, Array.IndexOf(mLanguages, PlayerPrefs.GetString("Language", mLanguages[0])));
	}
}
