/*
 * Keeps a camp's units with a running count of free space: Add subtracts each unit's table Space,
 * Remove adds it back, and Clear empties the list and restores full capacity.
 */
using System.Collections.Generic;
using BaseTable;

public class CTerritoryCampData
{
	public int maxCapacity = 0;
	public int remainedCapacity = 0;
	public List<CTerritoryUnit> units = new List<CTerritoryUnit>();

	public CTerritoryCampData(int _maxCapacity)
	{
		maxCapacity = _maxCapacity;
		remainedCapacity = _maxCapacity;
	}

	public void Add(CTerritoryUnit unit)
	{
		units.Add(unit);
        // Space is read from the unit table for the mode current at call time, RTS or Normal.
        remainedCapacity -= NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal).Space;
	}

	public void Remove(CTerritoryUnit unit)
	{
		units.Remove(unit);
        remainedCapacity += NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unit.Kind, BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal).Space;
	}

	public void Clear()
	{
		units.Clear();
		remainedCapacity = maxCapacity;
	}

	public int GetRemainedCapacity()
	{
		return remainedCapacity;
	}
}
