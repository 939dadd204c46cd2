/*
 * Maps quest kinds to quest index numbers, filled from questidx.txt by TableQuest.LoadQuestIdx.
 * Lookups by kind go through the dictionary, while lookups by index use a linear scan.
 */
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;

public class NrQuestIdx
{
    public int QuestKind;
    public int QuestIdx;

    //초기 값 생성자
    public NrQuestIdx()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref QuestKind);
        // Column 1 is not read; the index comes from column 2.
        row.GetColumn(2, ref QuestIdx);
    }
}

public class TableQuestIdx : NrTSingleton<TableQuestIdx>
{
    public Dictionary<int, NrQuestIdx> questIdxList = new Dictionary<int, NrQuestIdx>();

	private TableQuestIdx()
	{
	}

    /// <summary>
    /// True once at least one entry has been added.
    /// </summary>
    public bool IsLoad
    {
        get
        {
            if (questIdxList.Count > 0)
                return true;
            return false;
        }
    }

	public bool Initialize()
	{
		return true;
	}

    public NrQuestIdx GetFromKind(int questKind)
    {
        if (!questIdxList.ContainsKey(questKind))
            return null;

        return questIdxList[questKind];
    }

    /// <summary>
    /// Scans all entries and returns the first whose QuestIdx matches, or null if none does. When
    /// index values repeat, the result follows dictionary enumeration order.
    /// </summary>
    public NrQuestIdx GetFromIdx(int questIdx)
    {
        NrQuestIdx kValue = null;
        foreach (NrQuestIdx kData in questIdxList.Values)
        {
            if (kData.QuestIdx == questIdx)
            {
                kValue = kData;
                break;
            }
        }
        return kValue;
    }

    public Dictionary<int, NrQuestIdx> GetList()
    {
        return questIdxList;
    }

    public void Add(int questKind, NrQuestIdx kData)
    {
        if (false == questIdxList.ContainsKey(questKind))
        {
            questIdxList.Add(questKind, kData);
        }
    }

}
