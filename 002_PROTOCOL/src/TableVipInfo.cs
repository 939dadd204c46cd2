/*
 * Keeps NrVipInfo rows sorted by LEVEL. Each perk getter takes an experience total and reads one
 * field of the highest row reached, or returns 0 below the first row.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// VIP levels by level. A user's level is the highest one whose NEED_EXP his experience reaches;
/// below the first level he is level 0 and gets nothing.
/// </summary>
public class TableVipInfo : NrTSingleton<TableVipInfo>, ITable
{
	SortedDictionary<int, NrVipInfo> vipInfo = new SortedDictionary<int, NrVipInfo>();

	TableVipInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrVipInfo info = isr as NrVipInfo;
		if (info == null)
		{
			Debug.LogError("NrVipInfo cast error!");
			return;
		}
		vipInfo[info.LEVEL] = info;
	}

	public NrVipInfo GetInfoByLevel(int level)
	{
		NrVipInfo info;
		vipInfo.TryGetValue(level, out info);
		return info;
	}

	NrVipInfo GetInfoByExp(int exp)
	{
		NrVipInfo reached = null;
		// Rows come in ascending LEVEL, and the walk stops at the first NEED_EXP above exp, so it
		// relies on NEED_EXP rising with LEVEL. With needs of 100, 500 and 2000, exp 600 reaches
		// level 2 and exp 50 reaches none.
		foreach (NrVipInfo info in vipInfo.Values)
		{
			if (info.NEED_EXP > exp)
			{
				break;
			}
			reached = info;
		}
		return reached;
	}

	public int GetVipLevel(int exp)
	{
		NrVipInfo info = GetInfoByExp(exp);
		return info == null ? 0 : info.LEVEL;
	}

	public int GetLoginCash(int exp)
	{
		NrVipInfo info = GetInfoByExp(exp);
		return info == null ? 0 : info.LOGIN_CASH;
	}

	public int GetBattleReadyTime(int exp)
	{
		NrVipInfo info = GetInfoByExp(exp);
		return info == null ? 0 : info.BATTLE_READY_TIME;
	}

	public int GetGeneralUse(int exp)
	{
		NrVipInfo info = GetInfoByExp(exp);
		return info == null ? 0 : info.GENERAL_USE;
	}

	public int GetBattleTime(int exp)
	{
		NrVipInfo info = GetInfoByExp(exp);
		return info == null ? 0 : info.BATTLE_TIME;
	}

	public int GetBattlePopulation(int exp)
	{
		NrVipInfo info = GetInfoByExp(exp);
		return info == null ? 0 : info.BATTLE_POPULATION;
	}
}
