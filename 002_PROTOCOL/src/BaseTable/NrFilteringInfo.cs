using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One forbidden word (filtering.txt): its kind (0: replaced, 1: refused), the word and the
	/// text each of its letters is replaced with.
	/// </summary>
	public class NrFilteringInfo : ISetRow
	{
		public int		iType;
		public string	strFilteringData = string.Empty;
		public string	strChangeData = string.Empty;

		public void SetData(NDataReader.Row row)
		{
			int column = 0;
			row.GetColumn(column++, out iType);
			row.GetColumn(column++, out strFilteringData);
			row.GetColumn(column++, out strChangeData);
		}
	}
}
