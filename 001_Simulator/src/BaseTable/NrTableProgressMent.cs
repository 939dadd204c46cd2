/*
 * Holds rows of kind and text, grouped into lists by kind. LoadTXT loads a text resource and
 * parses it. CommonParse then walks the rows of the "[Table]" section, fills a row object from
 * each and adds it to the singleton instance under its kind. Get returns the whole list for a
 * kind, or null if none was added.
 */
namespace BaseTable {
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrProgressMentInfo : ISetRow
{
	public int kind= 0;
	public string ment;

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, out kind);
		row.GetColumn(1, out ment);
	}
}

public class TableProgressMent : NrTSingleton<TableProgressMent>
{
	private Dictionary<int, List<NrProgressMentInfo>> ProgressMentList = new Dictionary<int, List<NrProgressMentInfo>>();
	
	TableProgressMent()
	{		
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	public List<NrProgressMentInfo>Get(int kind)
	{
		if( !ProgressMentList.ContainsKey(kind) )
		{
			// Returns null, not an empty list, when no row of this kind was loaded, so callers
			// must check for null.
			return null;
		}
		
		return ProgressMentList[kind];
	}
	
	public void Add(int kind, NrProgressMentInfo info)
	{
		if (ProgressMentList.ContainsKey(kind))
		{
			ProgressMentList[kind].Add(info);
		}
		else
		{		
			List<NrProgressMentInfo> list = new List<NrProgressMentInfo>();
			
			list.Add(info);
			ProgressMentList.Add(kind, list);
		}
	}

	void CommonParse(NDataReader dr)
	{
		// Without a "[Table]" section, nothing is added and nothing is logged.
		if (!dr.BeginSection("[Table]"))
			return;

		int cnt = 0;
		foreach (NDataReader.Row r in dr)
		{
			NrProgressMentInfo row = new NrProgressMentInfo();
			row.SetData(r);
			// Adds through the singleton instance rather than through this object.
			NrTSingleton<TableProgressMent>.Instance.Add(row.kind, row);
			++cnt;
		}

		NDebug.Log("TableFirstLoadInfo Count = {0}", cnt);

		return;
	}

	public void LoadTXT(string filepath)
	{
		// If the path names no text asset, the cast leaves txt null, and txt.text would then
		// throw.
		TextAsset txt = Resources.Load(filepath) as TextAsset;
		NDataReader dr = new NDataReader();

		dr.LoadFrom(txt.text);

		CommonParse(dr);
	}
}
}
