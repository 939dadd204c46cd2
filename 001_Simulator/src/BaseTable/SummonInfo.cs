using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One summon: its kind (the kind a magic's SUMMON parameter names) and the text of the general's
	/// skill button tooltip.
	/// </summary>
	public class SummonInfo : ISetRow
	{
		public int Kind;
		public string SummonText = string.Empty;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out Kind);
			row.GetColumn(index++, out SummonText);
		}
	}
}
