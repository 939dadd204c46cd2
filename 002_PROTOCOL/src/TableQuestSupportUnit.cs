/*
 * Stores NrQuestSupportUnit rows in three levels as a singleton: quest kind maps to support group,
 * which maps to unit kind. Each parent must be added first, because the group and unit Add
 * overloads silently do nothing when a parent key is missing. No Add ever replaces a key that is
 * already present.
 */
using System.Collections.Generic;


/// <summary>
/// Quest support units, nested as quest kind, then support group, then unit kind.
/// </summary>
public class TableQuestSupportUnit : NrTSingleton<TableQuestSupportUnit>
{
    public Dictionary<int, Dictionary<int, Dictionary<int, NrQuestSupportUnit>>> supportUnitList = new Dictionary<int, Dictionary<int, Dictionary<int, NrQuestSupportUnit>>>();

	private TableQuestSupportUnit()
	{
	}

    /// <summary>
    /// Returns the stored dictionary itself, not a copy, so changes made through it change the
    /// table; null for an unknown quest.
    /// </summary>
    public Dictionary<int, Dictionary<int, NrQuestSupportUnit>> Get( int questKind )
    {
        if (false == supportUnitList.ContainsKey( questKind ))
            return null;

        return supportUnitList[questKind];
    }

    public Dictionary<int, NrQuestSupportUnit> Get( int questKind, int supportUnitGroup )
    {
        if (false == supportUnitList.ContainsKey( questKind ))
            return null;

        if (false == supportUnitList[questKind].ContainsKey( supportUnitGroup ))
            return null;

        return supportUnitList[questKind][supportUnitGroup];
    }

    public void Add( int questKind, Dictionary<int, Dictionary<int, NrQuestSupportUnit>> newData )
    {
        // The first dictionary added for a quest wins and is kept by reference, so later group
        // Adds also fill the caller's instance. If that dictionary is null, later group lookups
        // for the quest throw.
        if (false == supportUnitList.ContainsKey( questKind ))
        {
            supportUnitList.Add( questKind, newData );
        }
    }

    public void Add( int questKind, int supportUnitGroup, Dictionary<int, NrQuestSupportUnit> newData )
    {
        if (false == supportUnitList.ContainsKey( questKind ))
            return;

        if (false == supportUnitList[questKind].ContainsKey( supportUnitGroup ))
        {
            supportUnitList[questKind].Add( supportUnitGroup, newData );
        }
    }

    public void Add( int questKind, int supportUnitGroup, int unitKind, NrQuestSupportUnit kData )
    {
        if (false == supportUnitList.ContainsKey( questKind ))
            return;

        if (false == supportUnitList[questKind].ContainsKey( supportUnitGroup ))
            return;

        // A duplicate unit kind is ignored, so the first row added for it stays.
        if (true == supportUnitList[questKind][supportUnitGroup].ContainsKey( unitKind ))
            return;

        supportUnitList[questKind][supportUnitGroup].Add( unitKind, kData );
    }
}
