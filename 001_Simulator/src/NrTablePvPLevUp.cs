/*
 * Stores PvP level rows keyed by level, each holding an exp type and a total experience read in
 * that column order. Add checks the row type. Get returns the row for a level or null.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrPvPLevelUp : ISetRow
{
	public string Exp_type = string.Empty;
	public int Level = 0;
	public int Total_Exp = 0;

	public void SetData(NDataReader.Row row)
	{
		int i = 0;

		row.GetColumn(i++, out Exp_type);
		row.GetColumn(i++, out Level);
		row.GetColumn(i++, out Total_Exp);
	}
};

public class TablePvPLevelUp : NrTSingleton<TablePvPLevelUp> , ITable
{
	public Dictionary<int, NrPvPLevelUp> LevelUpList = new Dictionary<int, NrPvPLevelUp>();

	TablePvPLevelUp()
	{		
	}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrPvPLevelUp temp = isr as NrPvPLevelUp;

		if (temp != null) {
			// A later row with the same level replaces the earlier one, so the last loaded row
			// wins.
			if(!LevelUpList.ContainsKey(temp.Level))
				LevelUpList.Add(temp.Level, temp);
			else
				LevelUpList[temp.Level] = temp;
		} else {
			UnityEngine.Debug.LogError("NrPvPLevelUp cast error!");
		}
	}

	public NrPvPLevelUp Get(int level)
	{
		if(LevelUpList.ContainsKey(level))
		{
			return LevelUpList[level];
		}
		else
		{
			return null;
		}
	}
}
