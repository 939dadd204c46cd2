/*
 * Singleton lookup of NrContentsConstant rows by id, filled row by row through Add and read
 * through Get.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Contents' opening conditions by content id.
/// </summary>
public class TableContentsConstant : NrTSingleton<TableContentsConstant>, ITable
{
	Dictionary<int, NrContentsConstant> constantInfo = new Dictionary<int, NrContentsConstant>();

	TableContentsConstant() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrContentsConstant info = isr as NrContentsConstant;
		if (info == null)
		{
			Debug.LogError("NrContentsConstant cast error!");
			return;
		}
		// A repeated id overwrites the earlier row, so the last row added wins.
		constantInfo[info.id] = info;
	}

	public NrContentsConstant Get(int id)
	{
		NrContentsConstant info;
		// An id that was never added leaves info null, and null is returned.
		constantInfo.TryGetValue(id, out info);
		return info;
	}
}
