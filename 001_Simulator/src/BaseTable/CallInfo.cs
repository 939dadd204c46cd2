using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One call of a general (its CallSkill): the kind and the unit kind it calls onto the field.
	/// </summary>
	public class CallInfo : ISetRow
	{
		public int Kind;
		public int SummonKind;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out Kind);
			row.GetColumn(index++, out SummonKind);
		}
	}
}
