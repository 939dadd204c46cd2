using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ValtaNix
{
	/// <summary>
	/// Reads a data table: "[Name]" lines open a section, every other non-blank line is one row
	/// whose columns are separated by tabs. BeginSection picks the section that enumeration and
	/// GetCurrentRow work on. The files ship as plain text; UseMD5 is carried for the callers and
	/// nothing is checked or decoded.
	/// </summary>
	public class NDataReader : IEnumerable<NDataReader.Row>
	{
		/// <summary>
		/// One line of a section. GetColumn by position returns false, and the default value, when
		/// the column is missing or does not parse as the asked type.
		/// </summary>
		public class Row
		{
			private string[] columns;

			public Row(string[] columns)
			{
				this.columns = columns;
			}

			public int ColumnCount
			{
				get { return columns.Length; }
			}

			public string GetColumn(int index)
			{
				if (index < 0 || index >= columns.Length)
					return string.Empty;
				return columns[index];
			}

			public bool GetColumn(int index, out string value)
			{
				value = string.Empty;
				if (index < 0 || index >= columns.Length)
					return false;
				value = columns[index];
				return true;
			}

			public bool GetColumn(int index, out int value)
			{
				return int.TryParse(GetColumn(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			}

			public bool GetColumn(int index, out long value)
			{
				return long.TryParse(GetColumn(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			}

			public bool GetColumn(int index, out short value)
			{
				return short.TryParse(GetColumn(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			}

			public bool GetColumn(int index, out byte value)
			{
				return byte.TryParse(GetColumn(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			}

			public bool GetColumn(int index, out float value)
			{
				return float.TryParse(GetColumn(index), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			}

			/// <summary>
			/// The ref form: value keeps what it held when the column is missing or does not parse.
			/// </summary>
			public bool GetColumn<T>(int index, ref T value)
			{
				if (index < 0 || index >= columns.Length)
					return false;
				try
				{
					value = (T)Convert.ChangeType(columns[index], typeof(T), CultureInfo.InvariantCulture);
					return true;
				}
				catch (FormatException)
				{
					return false;
				}
				catch (OverflowException)
				{
					return false;
				}
			}

			public string ToDataString()
			{
				return string.Join("\t", columns);
			}
		}

		private List<NDataSection> sections = new List<NDataSection>();
		private NDataSection currentSection = null;
		private int sectionIndex = 0;
		private string fileName = string.Empty;

		public bool UseMD5 { get; set; }

		public string FileName
		{
			get { return fileName; }
		}

		public NDataSection this[string sectionName]
		{
			get { return FindSection(sectionName); }
		}

		/// <summary>
		/// The lower-case hex MD5 of a file name, the name a data file is stored under.
		/// </summary>
		public static string GetMD5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder sb = new StringBuilder();
				foreach (byte b in hash)
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		public string GetFileString(string path)
		{
			return File.ReadAllText(path);
		}

		public bool Load(string path)
		{
			fileName = path;
			if (string.IsNullOrEmpty(path) || File.Exists(path) == false)
				return false;
			return LoadFrom(GetFileString(path));
		}

		public bool LoadFrom(string text)
		{
			sections.Clear();
			currentSection = null;
			sectionIndex = 0;
			if (string.IsNullOrEmpty(text))
				return false;

			NDataSection section = null;
			string[] lines = text.TrimStart('\uFEFF').Split('\n');
			foreach (string rawLine in lines)
			{
				string line = rawLine.TrimEnd('\r');
				string trimmed = line.Trim();
				if (trimmed.Length == 0)
					continue;
				if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
				{
					section = new NDataSection(trimmed.Substring(1, trimmed.Length - 2));
					sections.Add(section);
					continue;
				}
				if (section != null)
					section.AddRow(new Row(line.Split('\t')));
			}
			return true;
		}

		/// <summary>
		/// Takes the name with or without its brackets ("[Table]" or "Table") and rewinds the
		/// section to its first row.
		/// </summary>
		public bool BeginSection(string sectionName)
		{
			currentSection = FindSection(sectionName);
			if (currentSection == null)
				return false;
			currentSection.FirstLine();
			return true;
		}

		public NDataSection GetFirstSection()
		{
			sectionIndex = 0;
			return GetSectionAt(sectionIndex);
		}

		public NDataSection GetNextSection()
		{
			sectionIndex++;
			return GetSectionAt(sectionIndex);
		}

		public Row GetCurrentRow()
		{
			if (currentSection == null)
				return null;
			return currentSection.GetCurrentRow();
		}

		public IEnumerator<Row> GetEnumerator()
		{
			if (currentSection == null)
				return new List<Row>().GetEnumerator();
			return currentSection.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private NDataSection GetSectionAt(int index)
		{
			if (index < 0 || index >= sections.Count)
				return null;
			sections[index].FirstLine();
			return sections[index];
		}

		private NDataSection FindSection(string sectionName)
		{
			string name = sectionName.Trim();
			if (name.StartsWith("[") && name.EndsWith("]"))
				name = name.Substring(1, name.Length - 2);
			foreach (NDataSection section in sections)
			{
				if (section.SectionName == name)
					return section;
			}
			return null;
		}
	}
}
