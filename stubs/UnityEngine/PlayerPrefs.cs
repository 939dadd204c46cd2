// Stand-in for the Unity engine's UnityEngine.PlayerPrefs: saved settings, kept in a file
// (PlayerPrefs.txt, one "key<TAB>value" a line, tabs and line breaks escaped) under
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		private static Dictionary<string, string> s_Values;
		private static string s_File;

		private static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_Values == null || s_File != file)
				{
					s_File = file;
					s_Values = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
							{
								s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
							}
						}
					}
				}
				return s_Values;
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Forgets the values read, as a new process does: the next use reads the file again.
		/// </summary>
		internal static void Clear()
		{
			s_Values = null;
		}

		public static void Save()
		{
			Dictionary<string, string> values = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values)
			{
				lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
			}
			File.WriteAllLines(s_File, lines.ToArray());
		}

		private static void Set(string key, string value)
		{
			Values[key] = value;
			// Writes the whole file on every change (DeleteKey does the same), whereas Unity keeps
			// changes in memory until Save is called or the application quits.
			Save();
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			// Values are stored as untyped text, so a key set with SetString("7") reads back here
			// as 7, whereas Unity keeps int and string preferences apart.
			return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}
	}
}
