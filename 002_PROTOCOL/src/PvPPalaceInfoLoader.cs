/*
 * Reads the [Table] section of a text data file and registers one NrPvpPalace per row in the
 * TablePvpPalaceInfo singleton, keyed by map kind. LoadTXT first converts the file into a reader
 * and parses only if that succeeds. Nothing is loaded when either the conversion or the section
 * lookup fails.
 */
using UnityEngine;
using ValtaNix;


public static class PvPPalaceInfoLoader
{
	private static void CommonParse(NDataReader dr)
	{
		if(dr.BeginSection("[Table]") == false) return;
		
		int nCount = 0;
		foreach (NDataReader.Row row in dr)
		{
			BaseTable.NrPvpPalace info = new BaseTable.NrPvpPalace();
			
			row.GetColumn(0, ref info.mapkind);
			row.GetColumn(1, ref info.buildingkind);
			row.GetColumn(2, ref info.buildingcode);
			row.GetColumn(3, ref info.buildingname);
			// Six coordinate pairs sit side by side from column 4: pair n uses columns 4+2n and
			// 5+2n, so pair 2 reads columns 8 and 9.
			row.GetColumn(4, ref info.position_x[0]);
			row.GetColumn(5, ref info.position_y[0]);
			row.GetColumn(6, ref info.position_x[1]);
			row.GetColumn(7, ref info.position_y[1]);
			row.GetColumn(8, ref info.position_x[2]);
			row.GetColumn(9, ref info.position_y[2]);
			row.GetColumn(10, ref info.position_x[3]);
			row.GetColumn(11, ref info.position_y[3]);
			row.GetColumn(12, ref info.position_x[4]);
			row.GetColumn(13, ref info.position_y[4]);
			row.GetColumn(14, ref info.position_x[5]);
			row.GetColumn(15, ref info.position_y[5]);
			
			NrTSingleton<BaseTable.TablePvpPalaceInfo>.Instance.Add(info.mapkind, info);
			nCount++;
		}
		
		NDebug.Log("TablePvpPalaceInfo Count = {0}", nCount);
	}

	public static void LoadTXT(string filepath)
	{
		NDataReader drResistInfo = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref drResistInfo)) CommonParse(drResistInfo);
	}
}
