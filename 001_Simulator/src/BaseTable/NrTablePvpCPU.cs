/*
 * Holds one row of a CPU AI script: a time value and eight pairs of action and parameter strings.
 * TablePvpCPU collects these rows, in file order, into one list per AI file name.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	public class NrTablePvpCPU : ISetRow
	{
		public string  time = string.Empty;
		/// <summary>
		/// Both arrays have exactly eight slots prefilled with empty strings, matching the eight
		/// pairs that SetData reads.
		/// </summary>
		public string[] action = new string[8]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
		public string[] param = new string[8]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
		
		
		public NrTablePvpCPU()
		{
			
		}
		
		public void SetData(NDataReader.Row row)
		{
			int colnum = 0;
			
			// Column 0 is the time, then action and param alternate, so action[k] comes from
			// column 2k+1 and param[k] from column 2k+2.
			row.GetColumn(colnum++, out time);
			row.GetColumn(colnum++, out action[0]);
			row.GetColumn(colnum++, out param[0]);
			row.GetColumn(colnum++, out action[1]);
			row.GetColumn(colnum++, out param[1]);
			row.GetColumn(colnum++, out action[2]);
			row.GetColumn(colnum++, out param[2]);
			row.GetColumn(colnum++, out action[3]);
			row.GetColumn(colnum++, out param[3]);
			row.GetColumn(colnum++, out action[4]);
			row.GetColumn(colnum++, out param[4]);
			row.GetColumn(colnum++, out action[5]);
			row.GetColumn(colnum++, out param[5]);
			row.GetColumn(colnum++, out action[6]);
			row.GetColumn(colnum++, out param[6]);
			row.GetColumn(colnum++, out action[7]);
			row.GetColumn(colnum++, out param[7]);
		}
	}
}
