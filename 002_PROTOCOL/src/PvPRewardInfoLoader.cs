/*
 * Reads the [Table] section of a text data file into the TablePvpRewardInfo singleton, one
 * NrPvpReward per row from columns 0-3, keyed by building kind. Parsing runs only when the file
 * converts and the section exists, and the logged count is the number of rows read.
 */
using UnityEngine;
using ValtaNix;


public static class PvPRewardInfoLoader
{
	private static void CommonParse(NDataReader dr)
	{
		if(dr.BeginSection("[Table]") == false) return;
		
		int nCount = 0;
		foreach (NDataReader.Row row in dr)
		{
			BaseTable.NrPvpReward info = new BaseTable.NrPvpReward();
			
			row.GetColumn(0, ref info.buildingkind);
			row.GetColumn(1, ref info.buildingcode);
			row.GetColumn(2, ref info.buildingname);
			row.GetColumn(3, ref info.reward);
			
			NrTSingleton<BaseTable.TablePvpRewardInfo>.Instance.Add(info.buildingkind, info);
			nCount++;
		}
		
		NDebug.Log("TablePvpRewardInfo Count = {0}", nCount);
	}

	public static void LoadTXT(string filepath)
	{
		NDataReader drResistInfo = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref drResistInfo)) CommonParse(drResistInfo);
	}
}
