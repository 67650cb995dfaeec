// Stand-in for Unity's PlayerPrefs: a text file at $PLAYERPREFS_FILE (default playerprefs.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class PlayerPrefs
{
	static Dictionary<string, string> values;
	internal static bool loaded;
	static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != "" ? p : "playerprefs.txt";

	static Dictionary<string, string> Values
	{
		get
		{
			if (!loaded)
			{
				loaded = true;
				values = File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('\t', 2)).Where(kv => kv.Length == 2).ToDictionary(kv => kv[0], kv => kv[1]) : new Dictionary<string, string>();
			}
			return values;
		}
	}

	public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var s) && int.TryParse(s, out var v) ? v : defaultValue;
	public static float GetFloat(string key, float defaultValue = 0)
		=> Values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
	public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
	public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
	/// <summary>
	/// Every set writes the file at once here; Unity keeps changes in memory until Save or quit.
	/// </summary>
	static void Set(string key, string value) { Values[key] = value; Save(); }
	public static void Save() => File.WriteAllLines(Path, Values.Select(kv => kv.Key + "\t" + kv.Value));
}
