/*
 * Singleton lookup of NrContentlimit rows by NAME: Add files each row, and Get reads it back.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Content limits by content name.
/// </summary>
public class TableContentlimit : NrTSingleton<TableContentlimit>, ITable
{
	Dictionary<string, NrContentlimit> limitInfo = new Dictionary<string, NrContentlimit>();

	TableContentlimit() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrContentlimit info = isr as NrContentlimit;
		if (info == null)
		{
			Debug.LogError("NrContentlimit cast error!");
			return;
		}
		// A repeated NAME overwrites the earlier row, so the last row added wins.
		limitInfo[info.NAME] = info;
	}

	public NrContentlimit Get(string name)
	{
		NrContentlimit info;
		// An unknown name leaves info null; a null name makes TryGetValue throw.
		limitInfo.TryGetValue(name, out info);
		return info;
	}
}
