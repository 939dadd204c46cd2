/*
 * Holds one CPU control row that maps a CPU kind, map kind and nation kind to an AI file name.
 * TablePvpCPU joins the three kinds into its lookup key.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	public class NrTablePvpCpuControl : ISetRow
	{
		public int index;
		public int cpukind;
		public int mapkind;
		public int nationkind;
		public string aiName=string.Empty;
	
		public NrTablePvpCpuControl()
		{

		}
		
		public void SetData(NDataReader.Row row)
		{
			int colnum = 0;
			
			row.GetColumn(colnum++, out index);
			row.GetColumn(colnum++, out cpukind);
			row.GetColumn(colnum++, out mapkind);
			row.GetColumn(colnum++, out nationkind);
			row.GetColumn(colnum++, out aiName);
		}
	}
}
