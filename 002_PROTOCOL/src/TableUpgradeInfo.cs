using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Unit upgrade levels by unit kind and level.
/// </summary>
public class TableUpgradeInfo : NrTSingleton<TableUpgradeInfo>, ITable
{
	Dictionary<int, Dictionary<int, NrUpgradeInfo>> upgradeInfo = new Dictionary<int, Dictionary<int, NrUpgradeInfo>>();

	TableUpgradeInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrUpgradeInfo info = isr as NrUpgradeInfo;
		if (info == null)
		{
			Debug.LogError("NrUpgradeInfo cast error!");
			return;
		}

		if (!upgradeInfo.ContainsKey(info.UNITCODE))
		{
			upgradeInfo.Add(info.UNITCODE, new Dictionary<int, NrUpgradeInfo>());
		}
		upgradeInfo[info.UNITCODE][info.UNIT_LV] = info;
	}

	/// <summary>
	/// The row of the kind at the level; null past the last level.
	/// </summary>
	public NrUpgradeInfo Get(int kind, int level)
	{
		Dictionary<int, NrUpgradeInfo> levels;
		NrUpgradeInfo info;
		if (upgradeInfo.TryGetValue(kind, out levels) && levels.TryGetValue(level, out info))
		{
			return info;
		}
		return null;
	}
}
