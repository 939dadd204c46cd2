/*
 * Holds one row of the PvP building table, read from a data reader row. TablePvpBuildingInfo keys
 * these rows by buildingkind and uses sort and Nation to build ordered per-nation lists.
 */
using UnityEngine;
using Simulator;
using ValtaNix;

namespace BaseTable
{
public class NrPvpBuilding : ISetRow
{
	public int buildingkind;
	public string buildingcode = string.Empty;
	public string buildingname = string.Empty;
	/// <summary>
	/// TablePvpBuildingInfo.GetBuildList stores each row at slot sort - 1, so the sort values of
	/// one nation's rows must run 1, 2, 3 with no gaps or repeats.
	/// </summary>
	public int sort;
	public int cost;
	public int maketime;
	public int require_buildingkind;
	public int require_techkind;
	public int SameTimeProduction;
	public int Nation;
	public string text_Nation = string.Empty;
	public string pot_Image = string.Empty;
	public string text_Explain = string.Empty;

	public NrPvpBuilding()
	{
	}
	
	public void SetData(NDataReader.Row row)
	{
		// colnum advances after each read, so columns 0 to 12 map to the fields in the order
		// listed.
		int colnum = 0;

		row.GetColumn(colnum++, out buildingkind);
		row.GetColumn(colnum++, out buildingcode);
		row.GetColumn(colnum++, out buildingname);
		row.GetColumn(colnum++, out sort);
		row.GetColumn(colnum++, out cost);
		row.GetColumn(colnum++, out maketime);
		row.GetColumn(colnum++, out require_buildingkind);
		row.GetColumn(colnum++, out require_techkind);
		row.GetColumn(colnum++, out SameTimeProduction);
		row.GetColumn(colnum++, out Nation);
		row.GetColumn(colnum++, out text_Nation);		
		row.GetColumn(colnum++, out pot_Image);		
		row.GetColumn(colnum++, out text_Explain);	
	}
}
}
