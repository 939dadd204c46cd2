using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One custom map: its kind, the ground map it is played on and its data file.
	/// </summary>
	public class NrTableUsemapControl : ISetRow
	{
		public int kind;
		public int mapKind;
		public string fileName = string.Empty;
		public string txt = string.Empty;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out kind);
			row.GetColumn(index++, out mapKind);
			row.GetColumn(index++, out fileName);
			row.GetColumn(index++, out txt);
		}
	}
}
