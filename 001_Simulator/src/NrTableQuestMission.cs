/*
 * Maps text keys to quest mission rows, each holding two mission strings and a portrait name, read
 * in that column order. Add checks the row type and stores the row by TextKey. Get returns the row
 * or null.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrQuestMissionInfo : ISetRow
{
	public string TextKey = string.Empty;
	public string Mission1 = string.Empty;
	public string Mission2 = string.Empty;
	public string QuestPortrait= string.Empty;

	public void SetData(NDataReader.Row row)
	{
		int i = 0;

		row.GetColumn(i++, out TextKey);
		row.GetColumn(i++, out Mission1);
		row.GetColumn(i++, out Mission2);
		row.GetColumn(i++, out QuestPortrait);
	}
};

public class TableQuestMission : NrTSingleton<TableQuestMission> , ITable
{
	public Dictionary<string, NrQuestMissionInfo> MissionInfolList = new Dictionary<string, NrQuestMissionInfo>();

	TableQuestMission()
	{		
	}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrQuestMissionInfo temp = isr as NrQuestMissionInfo;

		if (temp != null) 
		{
			// A repeated TextKey makes Dictionary.Add throw, so it stops loading instead of
			// overwriting.
			MissionInfolList.Add(temp.TextKey, temp);
		} 
		else 
		{
			UnityEngine.Debug.LogError("NrPvPLevelUp cast error!");
		}
	}

	public NrQuestMissionInfo Get(string val)
	{
		if(MissionInfolList.ContainsKey(val))
		{
			return MissionInfolList[val];
		}
		else
		{
			return null;
		}
	}
}
