/*
 * Keeps quest image rows keyed by the quest kind string. Rows arrive either through Add with an
 * ISetRow, or through LoadTXT, which parses the [Table] section itself. Both paths keep the first
 * row for a kind and ignore later ones.
 */
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;


public class NrQuestImage : ISetRow
{
    public string QuestKind     = string.Empty;
    public string QuestImage    = string.Empty;
    public string QuestTextKey  = string.Empty;

    //초기 값 생성자
    public NrQuestImage()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        int nCount = 0;
        // Reads three string columns in order: kind, image and text key.
        row.GetColumn(nCount++, ref QuestKind);
        row.GetColumn(nCount++, ref QuestImage);
        row.GetColumn(nCount++, ref QuestTextKey);

    }
}


public class TableQuestImage : NrTSingleton<TableQuestImage>, ITable
{
    private Dictionary<string, NrQuestImage> _questImageList = new Dictionary<string, NrQuestImage>();

    private TableQuestImage()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        // Anything other than an NrQuestImage, including null, is logged as a cast error and not
        // stored.
        NrQuestImage info = isr as NrQuestImage;
        if (null != info)
        {
            AddQuestImage(info);
        }
        else
        {
                UnityEngine.Debug.LogError("NrQuestImage cast error!");
        }
    }

    private void AddQuestImage(NrQuestImage info)
    {
        // 매치되는 퀘스트 레이블이 없으면 생성.. (퀘스트 종류에 따라)
        if (false == _questImageList.ContainsKey(info.QuestKind))
        {
            _questImageList.Add(info.QuestKind, info);
        }
    }



    private void CommonParse(NDataReader dr)
    {
        if(dr.BeginSection("[Table]") == false) return;
    
        // The logged count includes rows skipped as duplicate kinds.
        int nCount = 0;
        foreach (NDataReader.Row row in dr)
        {
            NrQuestImage kData = new NrQuestImage();
            kData.SetData(row);

            // 매치되는 퀘스트 레이블이 없으면 생성.. (퀘스트 종류에 따라)
            if (false == _questImageList.ContainsKey(kData.QuestKind))
            {
                _questImageList.Add(kData.QuestKind, kData);
            }
            nCount++;
        }

        NDebug.Log("questimage Count = {0}", nCount);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();
        // Parses only when Helper_TxtToGameData reports success; otherwise the table is left
        // unchanged.
        if(MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true) CommonParse(dr);        
    }

    /// <summary>
    /// Returns null for an unknown kind. The match is on the exact string, so "12" and "012" are
    /// different keys.
    /// </summary>
    public NrQuestImage Get( string kind )
    {
        if (false == _questImageList.ContainsKey( kind))
        {
            return null;
        }

        return _questImageList[kind];
    }
}
