using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One row of the tower unit table: the units a defence tower of a level holds, each a kind
	/// and its level, read as pairs after the tower level.
	/// </summary>
	public class NrTowerUnitInfo : ISetRow
	{
		public int Level;
		public int[] UnitKind = new int[3];
		public int[] UnitLevel = new int[3];

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out Level);
			for (int i = 0; i < UnitKind.Length; i++)
			{
				row.GetColumn(index++, out UnitKind[i]);
				row.GetColumn(index++, out UnitLevel[i]);
			}
		}
	}
}
