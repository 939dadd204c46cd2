/*
 * Stores unit production rows in two dictionaries, one for RTS battles and one for every other
 * battle type. Each access goes through the table property, which picks a dictionary from
 * infoType. Every query takes a battle type and sets infoType first, so a later Add or Release
 * acts on the dictionary chosen by the last query or SetInfoType call. Rows must therefore be
 * loaded after SetInfoType selects the target type.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulator;
using ValtaNix;

namespace BaseTable
{
public class TablePvPMakeUnitInfo : NrTSingleton<TablePvPMakeUnitInfo> , ITable
{
	GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
	Dictionary<int,NrPvPMakeUnitInfo> rts_table= new Dictionary<int, NrPvPMakeUnitInfo>();
	Dictionary<int,NrPvPMakeUnitInfo> usemap_table= new Dictionary<int, NrPvPMakeUnitInfo>();
	/// <summary>
	/// Both get and set choose by infoType: RTS selects rts_table, and any other value selects
	/// usemap_table.
	/// </summary>
	Dictionary<int,NrPvPMakeUnitInfo> table
	{
		get
		{
			if(infoType == GameDef.eBattleType.RTS)
				return rts_table;

			return usemap_table;
		}
		set
		{
			if(infoType == GameDef.eBattleType.RTS)
				rts_table = value;
			else
				usemap_table = value;
		}
	}

	private TablePvPMakeUnitInfo()
	{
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

	/// <summary>
	/// Clears only the dictionary chosen by the current infoType.
	/// </summary>
	public void Release()
	{
		table.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrPvPMakeUnitInfo info = isr as NrPvPMakeUnitInfo;
		if(info != null)
		{
			Add(info.unitKind, info);
		}
		else
		{
			MPLOG.LogError("NrTablePvPMakeUnitInfo cast error!");
		}
	}
	
	public void Add(int unitKind, NrPvPMakeUnitInfo info)
	{
		// Dictionary.Add throws on a repeated unitKind within the chosen dictionary.
		table.Add(unitKind, info);
	}
	
	public int GetCount(GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);
		return table.Count;
	}	
	public int GetCount(SimBattleRoom.eType battleType)
	{
		SetInfoType(battleType);
		return table.Count;
	}
	
	public int GetNation(int _kind, SimBattleRoom.eType battleType)
	{
		return GetNation(_kind , GameDef.GetBattleType(battleType));
	}	
	public int GetNation(int _kind , GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);
		if( table.ContainsKey(_kind) == true )
		{
			return table[_kind].nation;
		}
		// Returns 0 when the kind is absent from the chosen dictionary.
		return 0;
	}

	public NrPvPMakeUnitInfo Get(int unitKind, SimBattleRoom.eType battleType)
	{
		return Get(unitKind , GameDef.GetBattleType(battleType));
	}	
	public NrPvPMakeUnitInfo Get(int unitKind, GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);

		if (table.ContainsKey(unitKind) == false)
			return null;
		return table[unitKind];
	}	

	public Dictionary<int, NrPvPMakeUnitInfo> GetUnitList(SimBattleRoom.eType battleType)
	{
		SetInfoType(battleType);
		return table;
	}
	public Dictionary<int, NrPvPMakeUnitInfo> GetUnitList(GameDef.eBattleType battleType)
	{
		SetInfoType(battleType);
		return table;
	}

	public int GetKind(int _sortnum , int _nationtype , int _requirebuilding, SimBattleRoom.eType battleType)
	{
		return GetKind(_sortnum , _nationtype , _requirebuilding,GameDef.GetBattleType(battleType));
	}
	/// <summary>
	/// /필요 속성에 알맞는 종족유닛 kind를 찾아 리턴한다. 실패시 -1
	/// /필요 속성 sort, nation, require_buildingkind
	/// </summary>
	public int GetKind(int _sortnum , int _nationtype , int _requirebuilding , GameDef.eBattleType battleType)
	{
		int Find = -1;
		int FindCount = 0;
		SetInfoType(battleType);
		
		foreach( NrPvPMakeUnitInfo row in table.Values )
		{
			if (_sortnum == row.sort && _requirebuilding == row.requireBuildingKind)
			{
				// A row matches the nation if its nation equals the requested one, is 0, or has
				// bit (nation - 1) set in subNation. For nation 3 the mask is 4, so subNation 5
				// matches.
				if ((_nationtype == row.nation) ||
					(row.nation == 0)           ||
					((row.subNation & (1 << (_nationtype - 1))) > 0))
				{
					{
						// Find keeps the last match in enumeration order, and any second match is
						// logged. A result of -1 means no row matched.
						Find = row.unitKind;	
						++FindCount;
						if (FindCount > 1)
						{
							Debug.LogError("pvpunit.ndt SortNumber Error!! Repeat SortNum : {0}"+ row.sort);
						}
					}
				}
			}
		}
		return Find;
	}
}
}
