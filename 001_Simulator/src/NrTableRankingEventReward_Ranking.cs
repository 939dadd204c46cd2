/*
 * Groups ranking event ranking reward rows by event kind. Each row gives a ranking range and cash,
 * gold and PvP point rewards, read as six columns in field order. Add(ISetRow) checks the row type
 * and appends the row to its kind's list. Get returns the live list or null.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrRankingEventReward_Ranking : ISetRow
{
	public int EVENT_KIND;
	public int RANKINKING_MIN;
	public int RANKINKING_MAX;
	public int RANKINGREWARD_CASH;
	public int RANKINGREWARD_GOLD;
	public int RANKINGREWARD_PVPPOINT;
	
	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		
		row.GetColumn(idx++, out EVENT_KIND);
		row.GetColumn(idx++, out RANKINKING_MIN);
		row.GetColumn(idx++, out RANKINKING_MAX);
		row.GetColumn(idx++, out RANKINGREWARD_CASH);
		row.GetColumn(idx++, out RANKINGREWARD_GOLD);
		row.GetColumn(idx++, out RANKINGREWARD_PVPPOINT);
	}
}

public class TableRankingEventReward_Ranking : NrTSingleton<TableRankingEventReward_Ranking> , ITable
{
	public Dictionary<int, List<NrRankingEventReward_Ranking>> m_RewardList = new Dictionary<int, List<NrRankingEventReward_Ranking>>();
	
	TableRankingEventReward_Ranking()
	{		
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	public void Add(ValtaNix.ISetRow isr)
	{
		NrRankingEventReward_Ranking temp = isr as NrRankingEventReward_Ranking;
		
		if (temp != null) {
			Add(temp);
		} else {
			MPLOG.LogError("NrRankingEventReward_Ranking cast error!");
		}
	}
	
	void Add(NrRankingEventReward_Ranking info)
	{
		// Rows keep load order, and nothing checks whether rank ranges overlap.
		if (m_RewardList.ContainsKey(info.EVENT_KIND))
		{
			m_RewardList[info.EVENT_KIND].Add(info);
		}
		else
		{		
			List<NrRankingEventReward_Ranking> list = new List<NrRankingEventReward_Ranking>();
			
			list.Add(info);
			m_RewardList.Add(info.EVENT_KIND, list);
		}
	}
	
	/// <summary>
	/// Returns the stored list itself, so changes made by the caller alter the table.
	/// </summary>
	public List<NrRankingEventReward_Ranking> Get(int iEventKind)
	{
		if( m_RewardList.ContainsKey(iEventKind) )
		{
			return m_RewardList[iEventKind];
		}
		else
		{
			return null;
		}
	}
}
