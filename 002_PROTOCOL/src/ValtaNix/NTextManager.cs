using System;
using System.Collections.Generic;

namespace ValtaNix
{
	/// <summary>
	/// The game's texts by group and key, as TableTextLoader reads them from the text tables. Group
	/// names match without regard to case ("PvP", "PVP"). A text that is not there comes back as the
	/// given default, or empty.
	/// </summary>
	public class NTextManager
	{
		private static NTextManager instance;

		private Dictionary<string, Dictionary<string, string>> groups = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		public static NTextManager Instance
		{
			get
			{
				if (instance == null)
					instance = new NTextManager();
				return instance;
			}
		}

		public void AddText(string group, string key, string text)
		{
			Dictionary<string, string> texts;
			if (groups.TryGetValue(group, out texts) == false)
			{
				texts = new Dictionary<string, string>();
				groups.Add(group, texts);
			}
			texts[key] = text;
		}

		public string GetText(string group, string key, string defaultText)
		{
			Dictionary<string, string> texts;
			string text;
			if (group != null && key != null && groups.TryGetValue(group, out texts) && texts.TryGetValue(key, out text))
				return text;
			return defaultText;
		}

		public string GetText(string group, string key)
		{
			return GetText(group, key, string.Empty);
		}

		public string GetText(string group, int key)
		{
			return GetText(group, key.ToString(), string.Empty);
		}

		/// <summary>
		/// True for one key that names both parts, "[[Group:Key]]".
		/// </summary>
		public bool IsTextOneKey(string groupKey)
		{
			return groupKey != null && groupKey.StartsWith("[[") && groupKey.EndsWith("]]") && groupKey.IndexOf(':') > 2;
		}

		/// <summary>
		/// The text of a one key "[[Group:Key]]".
		/// </summary>
		public string GetText(string groupKey)
		{
			if (IsTextOneKey(groupKey) == false)
				return string.Empty;
			string inner = groupKey.Substring(2, groupKey.Length - 4);
			int colon = inner.IndexOf(':');
			return GetText(inner.Substring(0, colon), inner.Substring(colon + 1), string.Empty);
		}
	}
}
