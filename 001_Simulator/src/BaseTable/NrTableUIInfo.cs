/*
 * Maps UI names to a type value read from two-column rows. Add(ISetRow) checks the row type and
 * stores the row under its name. Get returns the entry or null.
 */
namespace BaseTable {
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class NrUIInfo : ISetRow
{
	public string strName;
	public int iType;

	public void SetData(NDataReader.Row row)
	{
		int i = 0;
		row.GetColumn(i++, out strName);
		row.GetColumn(i++, out iType);
	}
}

public class TableUIInfo : NrTSingleton<TableUIInfo>, ITable
{
	public Dictionary<string, NrUIInfo> m_UIInfoList = new Dictionary<string, NrUIInfo>();
	
	TableUIInfo()
	{		
	}
	
	public bool Initialize()
	{
		return true;
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrUIInfo temp = isr as NrUIInfo;

		if (temp != null) {
			Add(temp.strName, temp);
		} else {
			MPLOG.LogError("NrUIInfo cast error!");
		}
	}
	
	public void Add(string strName, NrUIInfo info)
	{
		// Dictionary.Add throws on a name already present, and on a null name, so duplicate names
		// stop loading.
		m_UIInfoList.Add(strName, info);
	}
	
	public NrUIInfo Get(string strName)
	{
		if( !m_UIInfoList.ContainsKey(strName) )
		{
			return null;
		}
		
		return m_UIInfoList[strName];
	}
}
}
