/*
 * Groups ranking event base reward rows by event kind. Each row gives a palace level, a PvP level
 * range, a step, a required score, and base rewards in cash, gold, PvP points and an item.
 * Add(ISetRow) checks the row type and appends the row to its kind's list in load order. Get
 * returns a kind's live list or null. GetRewardStepList gathers the distinct STEP values across
 * every kind.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrRankingEventReward_Base : ISetRow
{
	public int EVENT_KIND;
	public int PALACE_LEVEL;
	public int PVP_LEVEL_MIN;
	public int PVP_LEVEL_MAX;
	public int STEP;
	public int REQUIRE_SCORE;
	public int BASEREWARD_CASH;
	public int BASEREWARD_GOLD;
	public int BASEREWARD_PVPPOINT;
	public int BASEREWARD_ITEMKIND;
	public int BASEREWARD_ITEMLEVEL;
	public int BASEREWARD_ITEMCOUNT;
	
	public void SetData(NDataReader.Row row)
	{
		int idx = 0;

		row.GetColumn(idx++, out EVENT_KIND);
		row.GetColumn(idx++, out PALACE_LEVEL);
		row.GetColumn(idx++, out PVP_LEVEL_MIN);
		row.GetColumn(idx++, out PVP_LEVEL_MAX);
		row.GetColumn(idx++, out STEP);
		row.GetColumn(idx++, out REQUIRE_SCORE);
		row.GetColumn(idx++, out BASEREWARD_CASH);
		row.GetColumn(idx++, out BASEREWARD_GOLD);
		row.GetColumn(idx++, out BASEREWARD_PVPPOINT);
		row.GetColumn(idx++, out BASEREWARD_ITEMKIND);
		row.GetColumn(idx++, out BASEREWARD_ITEMLEVEL);
		row.GetColumn(idx++, out BASEREWARD_ITEMCOUNT);
	}
}

public class TableRankingEventReward_Base : NrTSingleton<TableRankingEventReward_Base> , ITable
{
	public Dictionary<int, List<NrRankingEventReward_Base>> m_RewardList = new Dictionary<int, List<NrRankingEventReward_Base>>();

	TableRankingEventReward_Base()
	{		
	}
	
	public bool Initialize()
	{
		return true;
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrRankingEventReward_Base temp = isr as NrRankingEventReward_Base;

		if (temp != null) {
			Add(temp);
		} else {
			MPLOG.LogError("NrRankingEventReward_Base cast error!");
		}
	}

	void Add(NrRankingEventReward_Base info)
	{
		// Rows are appended in load order, and duplicates are kept.
		if (m_RewardList.ContainsKey(info.EVENT_KIND))
		{
			m_RewardList[info.EVENT_KIND].Add(info);
		}
		else
		{		
			List<NrRankingEventReward_Base> list = new List<NrRankingEventReward_Base>();
			
			list.Add(info);
			m_RewardList.Add(info.EVENT_KIND, list);
		}
	}

	public List<NrRankingEventReward_Base> Get(int iEventKind)
	{
		if( m_RewardList.ContainsKey(iEventKind) )
		{
			// Returns the stored list itself, so changes made by the caller alter the table.
			return m_RewardList[iEventKind];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Steps appear in order of first appearance, with kinds visited in dictionary enumeration
	/// order. For example, lists with steps 1,2 and 2,3 give 1,2,3.
	/// </summary>
	public List<int> GetRewardStepList()
	{
		List<int> iStepList = new List<int>();

		foreach( List<NrRankingEventReward_Base> iList in m_RewardList.Values )
		{
			for(int i = 0 ; i < iList.Count ; ++i)
			{
				// List.Contains scans linearly, so the cost grows with rows times distinct steps.
				if( !iStepList.Contains( iList[i].STEP ) )
				{
					iStepList.Add( iList[i].STEP );
				}
			}
		}

		return iStepList;
	}
}
