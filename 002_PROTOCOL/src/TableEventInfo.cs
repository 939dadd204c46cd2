/*
 * Singleton table of event rows keyed by EventCode, filled through Add(ISetRow) or LoadTXT, whose
 * parser files rows the same way. In both paths the first row for an EventCode is kept and later
 * duplicates are dropped. The parser still counts those duplicates in its log.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class TableEventInfo : NrTSingleton<TableEventInfo>, ITable
{
    private Dictionary<string, NrEventInfo> _eventInfoList = new Dictionary<string, NrEventInfo>();

    private TableEventInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrEventInfo data = isr as NrEventInfo;
        if (data != null)
        {
            this.AddEventInfo(data);
        }
        else
        {
            Debug.LogError("NrEventInfo cast error!");
        }
    }

    void AddEventInfo(NrEventInfo info)
    {
        if (_eventInfoList.ContainsKey(info.EventCode) == false)
        {
            _eventInfoList.Add(info.EventCode, info);
        }
    }

    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrEventInfo info = new NrEventInfo();
            info.SetData(row);

            if (_eventInfoList.ContainsKey(info.EventCode) == false)
            {
                _eventInfoList.Add(info.EventCode, info);
            }
            ++count;
        }
        NDebug.Log("eventinfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		// The parser runs only when MonoPatch.Helper_TxtToGameData succeeds.
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	this.CommonParse(dr);		
		}
    }

    public NrEventInfo Get(string eventCode)
    {
        if (_eventInfoList.ContainsKey(eventCode) == false)
        {
            return null;
        }

        return _eventInfoList[eventCode];
    }

    /// <summary>
    /// Returns a live view of the stored rows. It follows the dictionary's enumeration order and
    /// reflects later additions.
    /// </summary>
    public Dictionary<string, NrEventInfo>.ValueCollection GetList()
    {
        return _eventInfoList.Values;
    }
}
