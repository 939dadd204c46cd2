/*
 * Stores ranking event descriptions keyed by event kind. Each row carries an event name, language
 * type and index pairs for the title, explanation, score, default reward and ranking reward text,
 * and an image name. These are read as thirteen columns in field order. Add(ISetRow) checks the
 * row type and forwards to the private Add. Get returns one event or null, and GetEventCnt returns
 * the number of distinct kinds stored.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrRankingEventInfo : ISetRow
{
	public int EVENT_KIND;	
	public string EVENT_NAME;
	public string TITLE_LANG_TYPE;
	public int TITLE_LANG_IDX;
	public string EXPLAIN_LANG_TYPE;
	public int EXPLAIN_LANG_IDX;
	public string SCORE_LANG_TYPE;
	public int SCORE_LANG_IDX;
	public string DEFAULTREWARD_LANG_TYPE;
	public int DEFAULTREWARD_LANG_IDX;
	public string RANKINGREWARD_LANG_TYPE;
	public int RANKINGREWARD_LANG_IDX;
	public string IMG_NAME;


	public void SetData(NDataReader.Row row)
	{
		int idx = 0;

		row.GetColumn(idx++, out EVENT_KIND);
		row.GetColumn(idx++, out EVENT_NAME);
		row.GetColumn(idx++, out TITLE_LANG_TYPE);
		row.GetColumn(idx++, out TITLE_LANG_IDX);
		row.GetColumn(idx++, out EXPLAIN_LANG_TYPE);
		row.GetColumn(idx++, out EXPLAIN_LANG_IDX);
		row.GetColumn(idx++, out SCORE_LANG_TYPE);
		row.GetColumn(idx++, out SCORE_LANG_IDX);
		row.GetColumn(idx++, out DEFAULTREWARD_LANG_TYPE);
		row.GetColumn(idx++, out DEFAULTREWARD_LANG_IDX);
		row.GetColumn(idx++, out RANKINGREWARD_LANG_TYPE);
		row.GetColumn(idx++, out RANKINGREWARD_LANG_IDX);
		row.GetColumn(idx++, out IMG_NAME);
	}
}

public class TableRankingEventInfo : NrTSingleton<TableRankingEventInfo> , ITable
{
	public Dictionary<int, NrRankingEventInfo> m_RankingEventInfoList = new Dictionary<int, NrRankingEventInfo>();

	TableRankingEventInfo()
	{		
	}

	public bool Initialize()
	{
		return true;
	}
	
	public void Add(ValtaNix.ISetRow isr)
	{
		NrRankingEventInfo temp = isr as NrRankingEventInfo;

		if (temp != null) {
			Add(temp);
		} else {
			MPLOG.LogError("NrRankingEventInfo cast error!");
		}
	}

	void Add(NrRankingEventInfo info)
	{
		// The first row of a kind is kept, and later rows of the same kind are dropped without any
		// log.
		if (!m_RankingEventInfoList.ContainsKey(info.EVENT_KIND))
		{
			m_RankingEventInfoList.Add(info.EVENT_KIND, info);
		}
	}

	public NrRankingEventInfo Get(int iEventKind)
	{
		if(m_RankingEventInfoList.ContainsKey(iEventKind))
		{
			return m_RankingEventInfoList[iEventKind];
		}
		else
		{
			return null;
		}
	}

	public int GetEventCnt()
	{
		// Counts the distinct event kinds, not the rows read, since duplicate kinds are dropped.
		return m_RankingEventInfoList.Count;
	}
}
