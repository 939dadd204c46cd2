/*
 * Describes PvP content entries read from table rows and keeps them in a dictionary sorted by each
 * entry's sort value. SetData reads nine columns in fixed order. Add(ISetRow) checks the row type
 * and forwards to the typed Add. GetInfoList hands out the live dictionary, so enumeration follows
 * ascending sort value.
 */
namespace BaseTable {
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;

public class NrPvpContentsInfo : ISetRow
{
	//컨텐츠 타입
	public enum eContentsType
	{
		CT_SIEGE = 1,
		CT_RTS,
		/// <summary>
		/// CT_RTS is 2 by auto-increment, so CT_MAX is 3.
		/// </summary>
		CT_MAX,
	}
	
	//컨텐츠 분류
	public enum eContentsKind
	{
		CK_GUILD_BATTLE = 1,
		CK_SIEGE_GUILD_BATTLE,
		CK_MAX,
		/// <summary>
		/// These aliases share values with the CK_ entries: GuildBattle is 1 and SiegeGuildBattle
		/// is 2.
		/// </summary>
		GuildBattle = CK_GUILD_BATTLE,
		SiegeGuildBattle = CK_SIEGE_GUILD_BATTLE,
	}
	
	public int m_iKind;
	public string m_strName;
	public string m_strImageName;
	public int m_iSort;
	public int m_iMode;
	public string m_strTitleType;
	public string m_strTitleIdx;
	public string m_strExplainType;
	public string m_strExplainIdx;

	public void SetData(NDataReader.Row row)
	{
		int i = 0;
		
		row.GetColumn(i++, out m_iKind);
		row.GetColumn(i++, out m_strName);
		row.GetColumn(i++, out m_strImageName);
		row.GetColumn(i++, out m_iSort);
		row.GetColumn(i++, out m_iMode);
		row.GetColumn(i++, out m_strTitleType);
		row.GetColumn(i++, out m_strTitleIdx);
		row.GetColumn(i++, out m_strExplainType);
		row.GetColumn(i++, out m_strExplainIdx);
	}
}

public class TablePvpContents : NrTSingleton<TablePvpContents> , ITable
{
	public SortedDictionary<int, NrPvpContentsInfo> m_PVPContentsList = new SortedDictionary<int, NrPvpContentsInfo>();

	TablePvpContents()
	{		
	}

	public bool Initialize()
	{
		return true;
	}
	
	public void Add(ValtaNix.ISetRow isr)
	{
		NrPvpContentsInfo temp = isr as NrPvpContentsInfo;
		
		if (temp != null) {
			Add(temp);
		} else {
			MPLOG.LogError("NrFilteringInfo error!");
		}
	}
	
	public void Add(NrPvpContentsInfo info)
	{
		// The key is m_iSort, not m_iKind. A later row with the same sort value is dropped and the
		// first one is kept.
		if(!m_PVPContentsList.ContainsKey(info.m_iSort))
		{
			m_PVPContentsList.Add(info.m_iSort, info);	
		}
	}

	public SortedDictionary<int, NrPvpContentsInfo> GetInfoList()
	{
		// Returns the stored collection itself, so changes made by the caller alter the table.
		return m_PVPContentsList;
	}
}
}
