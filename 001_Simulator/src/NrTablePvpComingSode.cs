/*
 * Reads "coming soon" guide rows whose length varies. Fixed columns give the guide index, a
 * comment, a condition type and value, and a texture count, followed by four columns for each
 * texture. The table keys each row by guide index. Get returns one row or null, and GetList hands
 * out the live dictionary.
 */
using ValtaNix;
using System.Collections.Generic;
using UnityEngine;

public class NrPvpComingSoon : ISetRow
{
	public int							m_iGuide_Idx;
	public string						m_strComment = null;
	public struct tCondition_Flag{
		public string					strType ;
		public string					strValue ;
	};
	public tCondition_Flag				m_tCondition_Flag;

	public int							m_iTextureMaxCnt;
	public struct tTextureInfo
	{
		public string					strType ;
		public int						iIdx ;
		public string					strAtlasName ;
		public string					strImageName ;
	};
	public tTextureInfo []				m_tTextureInfo;

	public void SetData(NDataReader.Row row)
	{
		int i = 0 ;
		row.GetColumn(i++, out m_iGuide_Idx);
		row.GetColumn(i++, out m_strComment);
		row.GetColumn(i++, out m_tCondition_Flag.strType);
		row.GetColumn(i++, out m_tCondition_Flag.strValue);
		row.GetColumn(i++, out m_iTextureMaxCnt);
		
		// The count read from the row sizes the array and sets how many more columns are read. For
		// example, 2 textures read columns 5 to 12. A count of 0 gives an empty array, and a
		// negative count makes the array creation throw.
		m_tTextureInfo = new tTextureInfo[m_iTextureMaxCnt];
		for (int j = 0;j <m_iTextureMaxCnt ; ++j )
		{
			// Struct elements of the array are written in place through the out arguments.
			row.GetColumn(i++, out m_tTextureInfo[j].strType);
			row.GetColumn(i++, out m_tTextureInfo[j].iIdx);
			row.GetColumn(i++, out m_tTextureInfo[j].strAtlasName);
			row.GetColumn(i++, out m_tTextureInfo[j].strImageName);
		}
	}
};

public class TablePvpComingSoon : NrTSingleton<TablePvpComingSoon> , ITable
{
	public Dictionary<int, NrPvpComingSoon> PvpComingSoonList = new Dictionary<int, NrPvpComingSoon>();

	TablePvpComingSoon()
	{		
	}
	
	public bool Initialize()
	{
		return true;
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrPvpComingSoon temp = isr as NrPvpComingSoon;

		if (temp != null) {
			// Dictionary.Add throws on a repeated guide index.
			PvpComingSoonList.Add(temp.m_iGuide_Idx, temp);
		} else {
			UnityEngine.Debug.LogError("NrPvPLevelUp cast error!");
		}
	}

	public Dictionary<int, NrPvpComingSoon> GetList()
	{
		return PvpComingSoonList;
	}

	public NrPvpComingSoon Get(int GuidIdx)
	{
		if(PvpComingSoonList.ContainsKey(GuidIdx))
		{
			return PvpComingSoonList[GuidIdx];
		}
		else
		{
			return null;
		}
	}
}
