/*
 * Stores buff object rows keyed by kind. Get returns null for unknown kinds, and GetDictionary
 * returns the stored dictionary object itself, so changes to it affect this table.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
public class TablePvpBuffObject : NrTSingleton<TablePvpBuffObject> , ITable
{
	public Dictionary<int,NrPvpBuffObject> table = new Dictionary<int, NrPvpBuffObject>();
	private TablePvpBuffObject()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Release()
	{
		table.Clear();
	}
	
	public void Add(ISetRow isr)
	{
		NrPvpBuffObject info = isr as NrPvpBuffObject ;
		if( info != null )
		{
			Add(info.kind,info);
		}
		else
		{
			MPLOG.LogError("NrPvpBuffObject cast error!") ;
		}
	}
	
	public void Add(int kind, NrPvpBuffObject info)
	{
		// Dictionary.Add throws on a repeated kind.
		table.Add(kind, info);
	}
	
	public NrPvpBuffObject Get(int kind)
	{
		if (table.ContainsKey(kind) == false)
			return null;
		return table[kind];
	}

	public Dictionary<int, NrPvpBuffObject> GetDictionary()
	{
		return table;
	}
}
}
