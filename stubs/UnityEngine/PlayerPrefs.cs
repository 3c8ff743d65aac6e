// Stand-in for the Unity engine: PlayerPrefs kept in a text file (Folder/prefs.txt), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Host/test member: the folder of prefs.txt.
		public static string Folder = "data";

		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Folder, "prefs.txt"); } }

		// One "kind key value" line per entry (kind i, f or s); key and value are escaped.
		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.GetFullPath(FilePath);
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, string>();
				loadedFrom = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] parts = line.Split(' ');
						if (parts.Length == 3) values[Unescape(parts[1])] = parts[0] + Unescape(parts[2]);
					}
				return values;
			}
		}

		static string Escape(string s)
		{
			StringBuilder b = new StringBuilder();
			foreach (char c in s)
				if (c == '%' || c == ' ' || c == '\n' || c == '\r') b.Append('%').Append(((int)c).ToString("X2")); else b.Append(c);
			return b.Length == 0 ? "%" : b.ToString();
		}
		static string Unescape(string s)
		{
			if (s == "%") return "";
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '%') { b.Append((char)Convert.ToInt32(s.Substring(i + 1, 2), 16)); i += 2; } else b.Append(s[i]);
			return b.ToString();
		}

		static void Set(string key, char kind, string value) { Values[key] = kind + value; Save(); }
		static string Get(string key, char kind)
		{
			return Values.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(1) : null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }

		public static void Save()
		{
			Directory.CreateDirectory(Folder);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values)
				lines.Add(kv.Value[0] + " " + Escape(kv.Key) + " " + Escape(kv.Value.Substring(1)));
			File.WriteAllLines(FilePath, lines, new UTF8Encoding(false));
		}
	}
}
