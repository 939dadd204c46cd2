using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Siege upgrade levels by kind and level; KindList holds the kinds in the order of the file.
/// </summary>
public class TableSiegeUpgradeInfo : NrTSingleton<TableSiegeUpgradeInfo>, ITable
{
	public List<int> KindList = new List<int>();

	Dictionary<int, Dictionary<int, NrSiegeUpgradeInfo>> upgradeInfo = new Dictionary<int, Dictionary<int, NrSiegeUpgradeInfo>>();

	TableSiegeUpgradeInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrSiegeUpgradeInfo info = isr as NrSiegeUpgradeInfo;
		if (info == null)
		{
			Debug.LogError("NrSiegeUpgradeInfo cast error!");
			return;
		}

		if (!upgradeInfo.ContainsKey(info.kind))
		{
			upgradeInfo.Add(info.kind, new Dictionary<int, NrSiegeUpgradeInfo>());
			KindList.Add(info.kind);
		}
		upgradeInfo[info.kind][info.level] = info;
	}

	/// <summary>
	/// The row of the kind at the level; null past the last level.
	/// </summary>
	public NrSiegeUpgradeInfo Get(int kind, int level)
	{
		Dictionary<int, NrSiegeUpgradeInfo> levels;
		NrSiegeUpgradeInfo info;
		if (upgradeInfo.TryGetValue(kind, out levels) && levels.TryGetValue(level, out info))
		{
			return info;
		}
		return null;
	}
}
