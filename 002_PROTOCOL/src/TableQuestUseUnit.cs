/*
 * Stores NrQuestUseUnit rows in three levels as a singleton: quest kind, then use group, then unit
 * kind. A level must exist before anything is added beneath it, because the group and unit Add
 * overloads return silently on a missing parent. Existing keys are never replaced.
 */
using System.Collections.Generic;


/// <summary>
/// Quest use units, nested as quest kind, then use group, then unit kind.
/// </summary>
public class TableQuestUseUnit : NrTSingleton<TableQuestUseUnit>
{
    public Dictionary<int, Dictionary<int, Dictionary<int, NrQuestUseUnit>>> useUnitList = new Dictionary<int, Dictionary<int, Dictionary<int, NrQuestUseUnit>>>();

	private TableQuestUseUnit()
	{
	}

    public Dictionary<int, Dictionary<int, NrQuestUseUnit>> Get( int questKind )
    {
        if (false == useUnitList.ContainsKey( questKind ))
            return null;

        return useUnitList[questKind];
    }

    /// <summary>
    /// Gives null when either the quest or the group is unknown; otherwise returns the live inner
    /// dictionary, not a copy.
    /// </summary>
    public Dictionary<int, NrQuestUseUnit> Get( int questKind, int useUnitGroup )
    {
        if (false == useUnitList.ContainsKey( questKind ))
            return null;

        if (false == useUnitList[questKind].ContainsKey( useUnitGroup ))
            return null;

        return useUnitList[questKind][useUnitGroup];
    }

    public void Add( int questKind, Dictionary<int, Dictionary<int, NrQuestUseUnit>> newData )
    {
        if (false == useUnitList.ContainsKey( questKind ))
        {
            // Stores newData by reference, so the caller's dictionary becomes the table's; a null
            // one is stored as is.
            useUnitList.Add( questKind, newData );
        }
    }

    public void Add( int questKind, int useUnitGroup, Dictionary<int, NrQuestUseUnit> newData )
    {
        if (false == useUnitList.ContainsKey( questKind ))
            return;

        if (false == useUnitList[questKind].ContainsKey( useUnitGroup ))
        {
            useUnitList[questKind].Add( useUnitGroup, newData );
        }
    }

    public void Add( int questKind, int useUnitGroup, int unitKind, NrQuestUseUnit kData )
    {
        if (false == useUnitList.ContainsKey( questKind ))
            return;

        if (false == useUnitList[questKind].ContainsKey( useUnitGroup ))
            return;

        // A duplicate unit kind is dropped, so the first row added for it stays.
        if (true == useUnitList[questKind][useUnitGroup].ContainsKey( unitKind ))
            return;

        useUnitList[questKind][useUnitGroup].Add( unitKind, kData );
    }
}
