/*
 * Holds the single row of PvP farm settings for capacity and gold income. TablePVPFarm keeps it as
 * its one stored row.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
public class NrTablePVPFarm : ISetRow
{
	public int Palace_Capacity;
	public int Farm_Capacity;
	public int MaxCapacity;
	public int Get_Gold;
	public float Get_Goldtime;
	public int Capacity_General;

	public NrTablePVPFarm()
	{
	}

	/// <summary>
	/// Reads columns 0 to 5 in the order listed.
	/// </summary>
	public void SetData(NDataReader.Row row)
	{
		int colnum = 0;
		row.GetColumn(colnum++, out Palace_Capacity);
		row.GetColumn(colnum++, out Farm_Capacity);
		row.GetColumn(colnum++, out MaxCapacity);
		row.GetColumn(colnum++, out Get_Gold);
		row.GetColumn(colnum++, out Get_Goldtime);
		row.GetColumn(colnum++, out Capacity_General);
	}
}
}
