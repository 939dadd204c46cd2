/*
 * Singleton lookup of NrSearchCostInfo rows by PALACE_LEVEL, filled through Add and read through
 * Get.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Search costs by palace level.
/// </summary>
public class TableSearchCostInfo : NrTSingleton<TableSearchCostInfo>, ITable
{
	Dictionary<int, NrSearchCostInfo> costInfo = new Dictionary<int, NrSearchCostInfo>();

	TableSearchCostInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrSearchCostInfo info = isr as NrSearchCostInfo;
		if (info == null)
		{
			Debug.LogError("NrSearchCostInfo cast error!");
			return;
		}
		// A repeated level overwrites the earlier row.
		costInfo[info.PALACE_LEVEL] = info;
	}

	public NrSearchCostInfo Get(int palaceLevel)
	{
		NrSearchCostInfo info;
		// A level that was never added gives null.
		costInfo.TryGetValue(palaceLevel, out info);
		return info;
	}
}
