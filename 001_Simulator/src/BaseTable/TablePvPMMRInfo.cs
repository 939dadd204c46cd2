/*
 * Stores rating tier rows keyed by pvp_mmr_idx, with lookup by index and a search by rating value.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
public class TablePvPMMRInfo : NrTSingleton<TablePvPMMRInfo> , ITable
{
	public Dictionary<int,NrPvPMMR> PvPMMRList = new Dictionary<int, NrPvPMMR>();

	private TablePvPMMRInfo()
	{
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	public void Add(ISetRow isr)
	{
		NrPvPMMR info = isr as NrPvPMMR ;
		if( info != null )
		{
			Add(info.pvp_mmr_idx,info);
		}
		else
		{
			MPLOG.LogError("NrPvPMMR cast error!") ;
		}
	}
	
	public void Add(int pvp_mmr_idx, NrPvPMMR info)
	{
		// A repeated index makes Dictionary.Add throw.
		PvPMMRList.Add(pvp_mmr_idx, info);
	}
	
	public int GetCount()
	{
		return PvPMMRList.Count;
	}
	
	public NrPvPMMR Get(int pvp_mmr_idx)
	{
		if (PvPMMRList.ContainsKey(pvp_mmr_idx) == false)
			return null;
		return PvPMMRList[pvp_mmr_idx];
	}

	public NrPvPMMR GetFromMMR(int matchmarkingrating)
	{
		foreach (NrPvPMMR info in PvPMMRList.Values)
		{
			// Rows are visited in dictionary enumeration order. The first row whose rating is at
			// least the given value leads to the row at the previous index, and index 1 maps to
			// itself. For example, a match at index 3 returns Get(2), which is null if index 2 is
			// absent.
			if (info.matchmarkingrating >= matchmarkingrating)
			{
				int nextIndex = info.pvp_mmr_idx - 1;
				if (nextIndex == 0)
					nextIndex = 1;
				return Get(nextIndex);
			}
			else if (info.grade == 0)
			{
				return info; 
			}
		}
		return null;
	}

	public Dictionary<int,NrPvPMMR> GetMMRList()
	{
		return PvPMMRList;
	}
}
}
