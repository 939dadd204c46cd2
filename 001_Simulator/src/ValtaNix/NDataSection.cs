using System.Collections;
using System.Collections.Generic;

namespace ValtaNix
{
	/// <summary>
	/// The rows under one [Name] line of a data file. Enumeration starts at the current line and
	/// moves it on, so a second pass finds nothing until FirstLine rewinds it.
	/// </summary>
	public class NDataSection : IEnumerable<NDataReader.Row>
	{
		private string sectionName;
		private List<NDataReader.Row> rows = new List<NDataReader.Row>();
		private int currentLine = 0;

		public NDataSection(string name)
		{
			sectionName = name;
		}

		public string SectionName
		{
			get { return sectionName; }
		}

		public int DataCount
		{
			get { return rows.Count; }
		}

		public void AddRow(NDataReader.Row row)
		{
			rows.Add(row);
		}

		public void FirstLine(int line = 0)
		{
			currentLine = line;
		}

		public NDataReader.Row GetCurrentRow()
		{
			if (currentLine < 0 || currentLine >= rows.Count)
				return null;
			return rows[currentLine];
		}

		public IEnumerator<NDataReader.Row> GetEnumerator()
		{
			while (currentLine < rows.Count)
			{
				yield return rows[currentLine];
				currentLine++;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
