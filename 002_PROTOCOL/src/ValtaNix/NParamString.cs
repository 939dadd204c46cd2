using System.Collections.Generic;
using System.Text;

namespace ValtaNix
{
	/// <summary>
	/// A text key with its @name@ values, carried as one string (guild chat, mail, guild news) so
	/// each reader shows the text in its own language: "[[Group:Key]]", then a tab, the mark, a tab
	/// and the value for each value.
	/// </summary>
	public class NParamString
	{
		private const char SEPARATOR = '\t';

		private string group = string.Empty;
		private string key = string.Empty;
		private List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();

		public void SetFormat(string group, string key)
		{
			this.group = group;
			this.key = key;
		}

		public void AddParam(string mark, string value)
		{
			values.Add(new KeyValuePair<string, string>(mark, value));
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("[[{0}:{1}]]", group, key);
			foreach (KeyValuePair<string, string> pair in values)
				sb.Append(SEPARATOR).Append(pair.Key).Append(SEPARATOR).Append(pair.Value);
			return sb.ToString();
		}

		/// <summary>
		/// The text that paramString names, with its marks filled; a string that names no text is
		/// returned as it is.
		/// </summary>
		public string ParseParamString(string paramString, NTextManager textManager)
		{
			string[] parts = paramString.Split(SEPARATOR);
			if (textManager.IsTextOneKey(parts[0]) == false)
				return paramString;

			string text = textManager.GetText(parts[0]);
			for (int i = 1; i + 1 < parts.Length; i += 2)
				text = text.Replace(parts[i], parts[i + 1]);
			return text;
		}
	}
}
