/*
 * Holds disable-unit rows in a three-level map: quest kind, then disable-unit group, then unit
 * kind. Each level must be created with its own Add before the next one, because the deeper Add
 * overloads return without storing anything when a parent key is missing.
 * TableQuest.LoadQuestDisableUnit builds the levels in that order.
 */
using System.Collections.Generic;

using ValtaNix;


public class NrQuestDisableUnit
{
    public int DisableUnitGroup;
    public int UnitKind;

    //초기 값 생성자
    public NrQuestDisableUnit()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        // Column 0 is the group and column 1 the unit kind; the quest kind is not in the row and
        // comes from the caller.
        row.GetColumn(0, ref DisableUnitGroup);
        row.GetColumn(1, ref UnitKind);
    }
}

public class TableQuestDisableUnit : NrTSingleton<TableQuestDisableUnit>
{
    public Dictionary<int, Dictionary<int, Dictionary<int, NrQuestDisableUnit>>> disableUnitList = new Dictionary<int, Dictionary<int, Dictionary<int, NrQuestDisableUnit>>>();

	private TableQuestDisableUnit()
	{
	}

	public bool Initialize()
	{
		return true;
	}

    public Dictionary<int, Dictionary<int, NrQuestDisableUnit>> Get( int questKind )
    {
        // 해당 퀘스트 종류가 없다 기냥 리턴
        if (false == disableUnitList.ContainsKey( questKind ) )
            return null;
        
        return disableUnitList[questKind];
    }

    public Dictionary<int, NrQuestDisableUnit> Get( int questKind, int disableUnitGroup )
    {
        if (false == disableUnitList.ContainsKey(questKind))
            return null;
        
        if (false == disableUnitList[questKind].ContainsKey( disableUnitGroup ))
            return null;

        return disableUnitList[questKind][disableUnitGroup];
    }

    /// <summary>
    /// Indexes the map directly, so an unknown kind throws KeyNotFoundException, whereas Get
    /// returns null.
    /// </summary>
    public Dictionary<int, Dictionary<int, NrQuestDisableUnit>> GetList( int questKind )
    {
        return disableUnitList[questKind];
    }

    public void Add(int questKind ,Dictionary<int, Dictionary<int, NrQuestDisableUnit>> newData)
    {
        if (false == disableUnitList.ContainsKey(questKind))
        {
            disableUnitList.Add( questKind, newData );
        }
    }

    /// <summary>
    /// Adds a group map only when the quest exists and the group is new; otherwise the call has no
    /// effect.
    /// </summary>
    public void Add( int questKind, int disableUnitGroup ,Dictionary<int, NrQuestDisableUnit> newData)
    {
        if (false == disableUnitList.ContainsKey( questKind ))
            return;

        if (false == disableUnitList[questKind].ContainsKey( disableUnitGroup ))
        {
            disableUnitList[questKind].Add( disableUnitGroup, newData );
        }
    }

    /// <summary>
    /// A unit kind already in the group keeps its first row, and later duplicates are dropped.
    /// </summary>
    public void Add(int questKind, int disableUnitGroup, int unitKind, NrQuestDisableUnit kData)
    {
        if (false == disableUnitList.ContainsKey( questKind ))
            return;

        if (false == disableUnitList[questKind].ContainsKey(disableUnitGroup))
            return;

	    if (true == disableUnitList[questKind][disableUnitGroup].ContainsKey(unitKind))
	        return;

        disableUnitList[questKind][disableUnitGroup].Add(unitKind, kData);
    }
}
