/*
 * Stores quest direction rows. NrQuestDirection reads one row by fixed columns, and
 * TableQuestDirection keeps the rows in a two-level map from quest kind to step. Callers must
 * register a step map for a kind with the first Add before adding steps with the second, which is
 * what TableQuest.LoadQuestDirection does.
 */
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;


public class NrQuestDirection
{
    public int QuestKind;        //
    public byte Step;        //

    // 대사
    public string[] Sprite      = new string[2];
    public string[] Label       = new string[2];
    public string[] Portrait    = new string[2];
    public string[] Text        = new string[2];

    // 동작
    public string[] Motion      = new string[2];

    public NrQuestDirection()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref QuestKind);
        row.GetColumn(1, ref Step);

        // 연출 종류
        row.GetColumn(2, ref Sprite[0]);
        row.GetColumn(3, ref Sprite[1]);
        row.GetColumn(4, ref Label[0]);
        row.GetColumn(5, ref Label[1]);
        row.GetColumn(6, ref Portrait[0]);
        row.GetColumn(7, ref Portrait[1]);
        row.GetColumn(8, ref Text[0]);
        row.GetColumn(9, ref Text[1]);

        // 동작
        row.GetColumn(10, ref Motion[0]);
        row.GetColumn(11, ref Motion[1]);
    }
}

public class TableQuestDirection : NrTSingleton<TableQuestDirection>
{
    public Dictionary<int, Dictionary<byte, NrQuestDirection>> questDirectionList = new Dictionary<int, Dictionary<byte, NrQuestDirection>>();

	private TableQuestDirection()
	{
	}

	public bool Initialize()
	{
		return true;
	}


    /// <summary>
    /// Returns null rather than throwing when the kind is unknown; LoadQuestDirection uses that
    /// null to decide whether to create the step map.
    /// </summary>
    public Dictionary<byte, NrQuestDirection> GetList(int questKind)
    {
        if (false == questDirectionList.ContainsKey(questKind))
            return null;
        
        return questDirectionList[questKind];
    }

    public NrQuestDirection Get(int questKind, byte step )
    {
        if (false == questDirectionList.ContainsKey(questKind))
            return null;
        
        if (false == questDirectionList[questKind].ContainsKey(step))
            return null;
        
        return questDirectionList[questKind][step];
    }

    /// <summary>
    /// A second map for a kind already present is ignored, so the first registered map stays in
    /// use.
    /// </summary>
    public void Add(int questKind, Dictionary<byte, NrQuestDirection> newData)
    {
        if (false == questDirectionList.ContainsKey(questKind))
        {
            questDirectionList.Add(questKind, newData);
        }
    }

    /// <summary>
    /// Silently drops the row when its kind has no map yet or its step is already taken, so the
    /// first row for a step wins.
    /// </summary>
    public void Add(int questKind, byte step, NrQuestDirection kData)
    {
        if (false == questDirectionList.ContainsKey(questKind))
        {
            return;
        }
        if (true == questDirectionList[questKind].ContainsKey(step))
        {
            return;
        }
        questDirectionList[questKind].Add(step, kData);
    }

}
