/*
 * Holds one row of the PvP unit production table, read from a data reader row in a fixed column
 * order. TablePvPMakeUnitInfo keys these rows by unitKind in one of two dictionaries. Its GetKind
 * uses sort, requireBuildingKind, nation and subNation to pick a unit kind.
 */
using UnityEngine;
using System;
using ValtaNix;

namespace BaseTable
{
public class NrPvPMakeUnitInfo : ISetRow
{
	public int unitKind;
	public string unitCode = string.Empty;
	public string unitName = string.Empty;
	public int sort;
	public int cost;
	public int remake_cost;
	public float firstmaketime;
	public float makeTime;
	public int requireBuildingKind;
	public string requireBuildingName = string.Empty;
	public int requireBarrackLevel;
	public int requireCampKind;
	public float RemainTime;
	public int privateUnitSpace;
	public int requireTechKind;
	public int unit_maxnum;
	public int nation;
	/// <summary>
	/// Bit mask of extra nations: TablePvPMakeUnitInfo.GetKind tests bit (nation - 1), so bit 0
	/// stands for nation 1.
	/// </summary>
	public int subNation;
	public string text_nation = string.Empty;
	public string pot_image = string.Empty;
	public string text_explain = string.Empty;
	public int Type;
	public NrPvPMakeUnitInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		// colnum advances after each read, so the fields come from columns 0 to 21 in the order
		// listed; inserting or moving a line shifts every later column.
		int colnum = 0;

		row.GetColumn(colnum++, out unitKind);
		row.GetColumn(colnum++, out unitCode);
		row.GetColumn(colnum++, out unitName);
		row.GetColumn(colnum++, out sort);
		row.GetColumn(colnum++, out cost);
		row.GetColumn(colnum++, out remake_cost);
		row.GetColumn(colnum++, out firstmaketime);
		row.GetColumn(colnum++, out makeTime);
		row.GetColumn(colnum++, out requireBuildingKind);
		row.GetColumn(colnum++, out requireBuildingName);
		row.GetColumn(colnum++, out requireBarrackLevel);
		row.GetColumn(colnum++, out requireCampKind);
		row.GetColumn(colnum++, out RemainTime);
		row.GetColumn(colnum++, out privateUnitSpace);
		row.GetColumn(colnum++, out requireTechKind);
		row.GetColumn(colnum++, out unit_maxnum);
		row.GetColumn(colnum++, out nation);
		row.GetColumn(colnum++, out subNation);	
		row.GetColumn(colnum++, out text_nation);		
		row.GetColumn(colnum++, out pot_image);
		row.GetColumn(colnum++, out text_explain);	
		row.GetColumn(colnum++, out Type);	
	}
}
}
