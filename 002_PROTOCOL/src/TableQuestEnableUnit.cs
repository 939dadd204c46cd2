/*
 * Holds enable-unit rows keyed by quest kind, enable-unit group and unit kind, mirroring the
 * disable-unit table. The three Add overloads must be called outermost first, because each deeper
 * one returns without effect when the quest or group key is absent. Existing keys are never
 * replaced.
 */
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;


public class NrQuestEnableUnit
{
    public int EnableUnitGroup;
    public int UnitKind;

    //초기 값 생성자
    public NrQuestEnableUnit()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        // The row holds only the group (column 0) and the unit kind (column 1); TableQuest
        // supplies the quest kind from its current file.
        row.GetColumn(0, ref EnableUnitGroup);
        row.GetColumn(1, ref UnitKind);
    }
}

public class TableQuestEnableUnit : NrTSingleton<TableQuestEnableUnit>
{
    public Dictionary<int, Dictionary<int, Dictionary<int, NrQuestEnableUnit>>> enableUnitList = new Dictionary<int, Dictionary<int, Dictionary<int, NrQuestEnableUnit>>>();

	private TableQuestEnableUnit()
	{
	}

	public bool Initialize()
	{
		return true;
	}

    /// <summary>
    /// Both Get overloads return null for a missing key, and return an existing map even when it is
    /// empty.
    /// </summary>
    public Dictionary<int, Dictionary<int, NrQuestEnableUnit>> Get( int questKind )
    {
        // 해당 퀘스트 종류가 없다 기냥 리턴
        if (false == enableUnitList.ContainsKey( questKind ) )
            return null;
        
        return enableUnitList[questKind];
    }

    public Dictionary<int, NrQuestEnableUnit> Get( int questKind, int enableUnitGroup )
    {
        if (false == enableUnitList.ContainsKey(questKind))
            return null;
        
        if (false == enableUnitList[questKind].ContainsKey( enableUnitGroup ))
            return null;

        return enableUnitList[questKind][enableUnitGroup];
    }

    /// <summary>
    /// Unlike Get, a missing kind here throws KeyNotFoundException from the dictionary indexer.
    /// </summary>
    public Dictionary<int, Dictionary<int, NrQuestEnableUnit>> GetList( int questKind )
    {
        return enableUnitList[questKind];
    }

    public void Add(int questKind ,Dictionary<int, Dictionary<int, NrQuestEnableUnit>> newData)
    {
        if (false == enableUnitList.ContainsKey(questKind))
        {
            enableUnitList.Add( questKind, newData );
        }
    }

    public void Add( int questKind, int enableUnitGroup ,Dictionary<int, NrQuestEnableUnit> newData)
    {
        if (false == enableUnitList.ContainsKey( questKind ))
            return;

        if (false == enableUnitList[questKind].ContainsKey( enableUnitGroup ))
        {
            enableUnitList[questKind].Add( enableUnitGroup, newData );
        }
    }

    /// <summary>
    /// Adding unit 5 to group 2 of quest 101 stores nothing unless quest 101 and its group 2 were
    /// added first, and also stores nothing if unit 5 is already there.
    /// </summary>
    public void Add(int questKind, int enableUnitGroup, int unitKind, NrQuestEnableUnit kData)
    {
        if (false == enableUnitList.ContainsKey( questKind ))
            return;

        if (false == enableUnitList[questKind].ContainsKey(enableUnitGroup))
            return;

	    if (true == enableUnitList[questKind][enableUnitGroup].ContainsKey(unitKind))
	        return;

        enableUnitList[questKind][enableUnitGroup].Add(unitKind, kData);
    }
}
