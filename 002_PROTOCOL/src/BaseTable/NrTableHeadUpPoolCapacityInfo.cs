/*
 * Maps one data row to a pool name and its capacity, read in order from columns 0 and 1.
 */
using ValtaNix;
using UnityEngine;

namespace BaseTable
{
	public class NrTableHeadUpPoolCapacityInfo : ISetRow
	{
		public string strName = string.Empty;
		public int iCapacity;
		
		public NrTableHeadUpPoolCapacityInfo()
		{
		}
		
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int column = 0;
			
			row.GetColumn(column++, out this.strName);
			row.GetColumn(column++, out this.iCapacity);
		}
	}
}
