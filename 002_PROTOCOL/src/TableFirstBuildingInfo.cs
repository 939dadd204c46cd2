using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// The buildings each map starts with, by map, in the order of the file.
/// </summary>
public class TableFirstBuildingInfo : NrTSingleton<TableFirstBuildingInfo>, ITable
{
	Dictionary<int, List<NrFirstBuildingInfo>> firstBuildingInfo = new Dictionary<int, List<NrFirstBuildingInfo>>();

	TableFirstBuildingInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrFirstBuildingInfo info = isr as NrFirstBuildingInfo;
		if (info == null)
		{
			Debug.LogError("NrFirstBuildingInfo cast error!");
			return;
		}

		if (!firstBuildingInfo.ContainsKey(info.i32MapUniq))
		{
			firstBuildingInfo.Add(info.i32MapUniq, new List<NrFirstBuildingInfo>());
		}
		firstBuildingInfo[info.i32MapUniq].Add(info);
	}

	/// <summary>
	/// The map's buildings; null for a map the table does not have.
	/// </summary>
	public List<NrFirstBuildingInfo> Get(int mapUniq)
	{
		List<NrFirstBuildingInfo> list;
		firstBuildingInfo.TryGetValue(mapUniq, out list);
		return list;
	}
}
