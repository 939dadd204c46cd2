/*
 * Defines an audio group row (group name, sound name, start time and a loop flag) and a singleton
 * table that collects the rows into a list for each group name. Rows arrive through Add or through
 * LoadTXT's own parse of the "[Table]" section, and both paths append in the order of arrival.
 * GetList returns a group's list, or null when the group is absent.
 */
using System.Collections.Generic;
using UnityEngine;

using Teldetec.Framework.Stage;
using ValtaNix;

public class NrAudioGroup : ISetRow
{
    public string GroupName = string.Empty;
    public string SoundName = string.Empty;
    public float StartTime;
    public byte Loop;

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        row.GetColumn(0, ref GroupName);
        row.GetColumn(1, ref SoundName);
        row.GetColumn(2, ref StartTime);
        row.GetColumn(3, ref Loop);
    }
}


public class TableAudioGroup : NrTSingleton<TableAudioGroup> , ITable
{
    #region member variable

    /// <summary>
    /// Each value holds every row with that group name, in the order the rows arrived. Duplicate
    /// rows are kept.
    /// </summary>
    public Dictionary<string, List<NrAudioGroup>> _infoList = new Dictionary<string, List<NrAudioGroup>>();

    #endregion

    #region instance function

    TableAudioGroup()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrAudioGroup info = isr as NrAudioGroup;

        if (info != null)
        {
            AddAudioGroup(info);
        }
        else
        {
            Debug.LogError("NrAudioGroup cast error!");
        }
    }

    /// <summary>
    /// A list is created on the first row of a group, and later rows are appended to it.
    /// </summary>
    private void AddAudioGroup(NrAudioGroup info)
    {
        if (_infoList.ContainsKey(info.GroupName) == false)
        {
            _infoList.Add(info.GroupName, new List<NrAudioGroup>());
        }
        _infoList[info.GroupName].Add(info);
    }


    /// <summary>
    /// Applies the same grouping as AddAudioGroup, but directly, and counts every row.
    /// </summary>
    void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;

        foreach (NDataReader.Row row in dr)
        {
            NrAudioGroup info = new NrAudioGroup();
            info.SetData(row);

            if (_infoList.ContainsKey(info.GroupName) == false)
            {
                _infoList.Add(info.GroupName, new List<NrAudioGroup>());
            }
            _infoList[info.GroupName].Add(info);

            ++count;
        }

        NDebug.Log("audio group count = {0}", count);
    }

    public void LoadTXT(string filePath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filePath, ref dr))
            CommonParse(dr);
    }

    /// <summary>
    /// Returns the live list, so callers share it with the table.
    /// </summary>
    public List<NrAudioGroup> GetList(string groupName)
    {
        if (_infoList.ContainsKey(groupName) == false)
            return null;

        return _infoList[groupName];
    }

    #endregion
}
