/*
 * Keeps object pool capacity rows in a dictionary keyed by each row's strName. Lookups return null
 * for unknown names.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
public class TableObjectPoolCapacity : NrTSingleton<TableObjectPoolCapacity> , ITable
{
	public System.Collections.Generic.Dictionary<string, NrTableObjectPoolCapacityInfo > hitDic = new System.Collections.Generic.Dictionary<string, NrTableObjectPoolCapacityInfo >();

	private TableObjectPoolCapacity()
	{
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	public void Add(ISetRow isr)
	{
		// A row of any other type is logged and dropped.
		NrTableObjectPoolCapacityInfo info = isr as NrTableObjectPoolCapacityInfo ;
		if( info != null )
		{
			Add(info.strName, info);
		}
		else
		{
			MPLOG.LogError("NrHitInfocast error!") ;
		}
	}
	
	public void Add(string strName, NrTableObjectPoolCapacityInfo info)
	{
		// Dictionary.Add throws ArgumentException when the name is already present, so names must
		// be unique.
		hitDic.Add(strName, info);
	}
	
	public int GetCount()
	{
		return hitDic.Count;
	}
	
	public NrTableObjectPoolCapacityInfo Get(string strName)
	{
		if (hitDic.ContainsKey(strName) == false)
			return null;
		return hitDic[strName];
	}
}
}
