// Stand-in for Unity's PlayerPrefs: one file, read on first use and written by Save; its path comes from PLAYERPREFS_PATH (default playerprefs.prefs in the current folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string Path
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.prefs"; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(Path)) return values;
				foreach (string line in File.ReadAllLines(Path)) {
					string[] part = line.Split('\t');
					if (part.Length != 3) continue;
					string value = Uri.UnescapeDataString(part[2]);
					if (part[1] == "int") values[part[0]] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (part[1] == "float") values[part[0]] = float.Parse(value, CultureInfo.InvariantCulture);
					else values[part[0]] = value;
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		/// <summary>
		/// Only this call writes the file; Unity also saves the prefs when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(Path, Values.Select(pair => pair.Key + "\t" + Kind(pair.Value) + "\t" +
				Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
		}

		static string Kind(object value)
		{
			return value is int ? "int" : value is float ? "float" : "string";
		}

		// The next use reads the file again (Loop.Reset).
		internal static void Clear()
		{
			values = null;
		}
	}
}
