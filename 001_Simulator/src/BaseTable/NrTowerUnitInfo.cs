using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One row of the tower unit table: the unit a defence tower of a level holds.
	/// </summary>
	public class NrTowerUnitInfo : ISetRow
	{
		public int Level;
		public int UnitKind;
		public int UnitLevel;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out Level);
			row.GetColumn(index++, out UnitKind);
			row.GetColumn(index++, out UnitLevel);
		}
	}
}
