/*
 * Holds one row pairing a general kind with a private unit kind and its default count, read from a
 * data reader row.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	public class NrPvpGeneralUnitInfo : ISetRow
	{
		public int    GeneralKind;
		public string GneralName=string.Empty;
		public int    sort;
		public int    privateKind;
		public string privateName=string.Empty;
		public int    defaultCount;


		public NrPvpGeneralUnitInfo()
		{
		}

		/// <summary>
		/// Columns 0 to 5 are read by fixed position, in the same order as the field declarations.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			row.GetColumn(0, out GeneralKind);
			row.GetColumn(1, out GneralName);
			row.GetColumn(2, out sort);
        	row.GetColumn(3, out privateKind);
        	row.GetColumn(4, out privateName);
        	row.GetColumn(5, out defaultCount);
		}
	}
}
