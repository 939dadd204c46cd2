using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// Ranking groups by group kind.
/// </summary>
public class TableRankingGroupInfo : NrTSingleton<TableRankingGroupInfo>, ITable
{
	Dictionary<int, NrRankingGroupInfo> groupInfo = new Dictionary<int, NrRankingGroupInfo>();

	TableRankingGroupInfo() {}

	public bool Initialize()
	{
		return true;
	}

	public void Add(ISetRow isr)
	{
		NrRankingGroupInfo info = isr as NrRankingGroupInfo;
		if (info == null)
		{
			Debug.LogError("NrRankingGroupInfo cast error!");
			return;
		}
		groupInfo[info.groupkind] = info;
	}

	public NrRankingGroupInfo Get(int groupkind)
	{
		NrRankingGroupInfo info;
		groupInfo.TryGetValue(groupkind, out info);
		return info;
	}

	/// <summary>
	/// The medal sprite of the group; empty for a group the table does not have.
	/// </summary>
	public string get_rankingIcon(int groupkind)
	{
		NrRankingGroupInfo info = Get(groupkind);
		return info == null ? string.Empty : info.SPRITENAME;
	}
}
