/*
 * Stores one limit record per quest kind string. NrQuestLimitInfo reads ten columns in order, and
 * TableQuestLimitInfo takes records either from Add with an ISetRow or from LoadTXT, which parses
 * the [Table] section. Both paths go through AddQuestLimitInfo, which keeps the first record for a
 * kind and logs an error for each repeat. Get returns null for an unknown kind.
 */
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;


public class NrQuestLimitInfo : ISetRow
{
    public string	quest_kind	    = string.Empty;
    public string	code	        = string.Empty;
    public string	param1	        = string.Empty;
	/// <summary>
	/// param2 is the only integer field and is read from column 3.
	/// </summary>
	public int      param2;
    public string	text_type	    = string.Empty;
    public string	text_id	        = string.Empty;
    public string	sub_text_type	= string.Empty;
    public string	sub_text_id	    = string.Empty;
    public string	atlas_name	    = string.Empty;
    public string	sprite_name	    = string.Empty;
    
    //초기 값 생성자
    public NrQuestLimitInfo()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        int nCount = 0;
        // The post-incremented counter maps fields to columns 0-9 in declaration order, so
        // inserting a field shifts every later column.
        row.GetColumn(nCount++, ref quest_kind );
        row.GetColumn(nCount++, ref code );
        row.GetColumn(nCount++, ref param1 );
        row.GetColumn(nCount++, ref param2 );
        row.GetColumn(nCount++, ref text_type );
        row.GetColumn(nCount++, ref text_id );
        row.GetColumn(nCount++, ref sub_text_type );
        row.GetColumn(nCount++, ref sub_text_id );
        row.GetColumn(nCount++, ref atlas_name );
        row.GetColumn(nCount++, ref sprite_name );
    }
}

public class TableQuestLimitInfo : NrTSingleton<TableQuestLimitInfo>, ITable
{
    private Dictionary<string, NrQuestLimitInfo> QuestLimitTable = new Dictionary<string, NrQuestLimitInfo>();

    private TableQuestLimitInfo()
    {
    }

    public void Add(ISetRow isr)
    {
        // A null or differently typed row is logged and dropped.
        NrQuestLimitInfo info = isr as NrQuestLimitInfo;
        if (null != info)
        {
            AddQuestLimitInfo(info);
        }
        else
        {
                UnityEngine.Debug.LogError("NrPalaceInfo cast error!");
        }
    }

    private void CommonParse(NDataReader dr)
    {
        if(dr.BeginSection("[Table]") == false) return;
    
        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestLimitInfo kData = new NrQuestLimitInfo();
            kData.SetData(row);

            AddQuestLimitInfo(kData);

            // Every parsed row is counted, including repeats that AddQuestLimitInfo rejects.
            nCount++;
        }

        NDebug.Log("MarKetInfo Count = {0}", nCount);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        if(MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true) CommonParse(dr);        
    }

    public void AddQuestLimitInfo(NrQuestLimitInfo info)
    {
        // On a duplicate quest_kind the stored record is kept and the new one is only logged.
        if (!QuestLimitTable.ContainsKey(info.quest_kind))
        {
            QuestLimitTable.Add( info.quest_kind, info );
        }
        else
        {
	        UnityEngine.Debug.LogError("Error!! Wrong quest_kind " + info.quest_kind);
        }
    }

    public NrQuestLimitInfo Get(string quest_kind)
    {
	    if (QuestLimitTable.ContainsKey(quest_kind))
	    {
		    return QuestLimitTable[quest_kind];
	    }
	    else 
	    {
		    return null;
	    }
    }
}
