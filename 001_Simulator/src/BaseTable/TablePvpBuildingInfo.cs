/*
 * Stores building rows in an RTS dictionary and in a second dictionary shared by every other
 * battle type. GetTable without an argument follows infoType. The SetInfoType overloads and the
 * count, Get and dictionary GetBuildList queries all set infoType, so Add and Release act on the
 * type last selected. GetBuildList for a nation filters rows and orders them by their sort column.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulator;
using ValtaNix;

namespace BaseTable
{
public class TablePvpBuildingInfo : NrTSingleton<TablePvpBuildingInfo> , ITable
{
	GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
	Dictionary<int,NrPvpBuilding> rts_table= new Dictionary<int, NrPvpBuilding>();
	Dictionary<int,NrPvpBuilding> usemap_table= new Dictionary<int, NrPvpBuilding>();
    private TablePvpBuildingInfo() { }

	public Dictionary<int, NrPvpBuilding> GetTable()
	{
		if(infoType == GameDef.eBattleType.RTS)
			return rts_table;

		return usemap_table;
		
	}

	public Dictionary<int, NrPvpBuilding> GetTable(GameDef.eBattleType type)
	{
		if(type == GameDef.eBattleType.RTS)
			return rts_table;

		return usemap_table;
		
	}
		
	public void SetInfoType(SimBattleRoom.eType battleType)
	{
		infoType = GameDef.GetBattleType(battleType);
	}	
	public void SetInfoType(GameDef.eBattleType battleType)
	{
		infoType = battleType;
	}

	public bool Initialize()
	{
		return true;
	}

	public void Release()
	{
		GetTable(infoType).Clear();
	}

	public void Add(ISetRow isr)
	{
		NrPvpBuilding info = isr as NrPvpBuilding;
		if(info != null)
		{
			Add(info.buildingkind, info);
		}
		else
		{
			MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
		}
	}
	
	public void Add(int unitKind, NrPvpBuilding info)
	{
		// The row goes into the dictionary selected by infoType, so SetInfoType must pick the
		// battle type before loading. A repeated kind makes Dictionary.Add throw.
		GetTable(infoType).Add(unitKind, info);
	}
	
	public int GetCount(SimBattleRoom.eType battleType)
	{
		SetInfoType(battleType);
		return GetTable(infoType).Count;
	}	
	public int GetCount(GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);
		return GetTable(infoType).Count;
	}
	
	public NrPvpBuilding Get(int buildingkind, SimBattleRoom.eType battleType)
	{
	
		return Get(buildingkind,GameDef.GetBattleType(battleType));
	}
	public NrPvpBuilding Get(int buildingkind, GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);
		// The lookup uses the battleType argument directly. The SetInfoType call only changes
		// where a later Add or Release goes.
		if (GetTable(battleType).ContainsKey(buildingkind) == false)
			return null;
		return GetTable(battleType)[buildingkind];
	}
	
	public Dictionary<int, NrPvpBuilding> GetBuildList(SimBattleRoom.eType battleType)
	{
		return GetBuildList(GameDef.GetBattleType(battleType));		
	}
		
	public Dictionary<int, NrPvpBuilding> GetBuildList(GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);
		return GetTable(battleType);
	}
	public List<NrPvpBuilding> GetBuildList(int _nationtype, SimBattleRoom.eType battleType)
	{
		return GetBuildList(_nationtype,GameDef.GetBattleType(battleType));
	}
	public List<NrPvpBuilding> GetBuildList(int _nationtype, GameDef.eBattleType battleType)
	{
		// Rows for the nation or for nation 0 are keyed by sort - 1, which gives zero-based slots.
		// This query leaves infoType unchanged.
		Dictionary<int , NrPvpBuilding> tempTable= new Dictionary<int, NrPvpBuilding>();
		foreach (NrPvpBuilding item in GetTable(battleType).Values)
		{
			if (item.Nation == _nationtype || item.Nation == 0 )
			{		//테이블에 등재된 Sort순서대로 정렬한다.
				
				if(tempTable.ContainsKey(item.sort -1) == true)
				{
					Debug.LogError("pvpbulding.ndt SortNumber Error!! Repeat SortNum : {0}"+ item.sort);
				}
				tempTable.Add(item.sort -1 , item);
			}
        }	
		List<NrPvpBuilding> table = new List<NrPvpBuilding>();
		// Slots are read from 0 to Count - 1, so the matching sort values must run from 1 to n
		// without gaps. Sorts 1, 2 and 4 give Count 3 with slot 2 absent, and the indexer throws
		// KeyNotFoundException.
		for(int i = 0 ; i < tempTable.Count;++i)
		{
			table.Add(tempTable[i]);
		}
		return table;
	}
}
}
