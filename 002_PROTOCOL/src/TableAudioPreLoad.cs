/*
 * Keeps a singleton list of distinct audio file names, read from one column per row. Rows arrive
 * through Add or through LoadTXT's parse of the "[Table]" section, and GetList exposes the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;


public class NrAudioPreLoad : ISetRow
{
    public string FileName = string.Empty;

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        row.GetColumn(0, ref FileName);
    }
}


public class TableAudioPreLoad : NrTSingleton<TableAudioPreLoad> , ITable
{
    #region member variable

    public List<string> _infoList = new List<string>();

    #endregion

    #region instance function

    TableAudioPreLoad()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrAudioPreLoad info = isr as NrAudioPreLoad;

        if (info != null)
        {
            AddAudioPreLoad(info);
        }
        else
        {
            Debug.LogError("NrAudioPreLoad cast error!");
        }
    }

    /// <summary>
    /// Duplicates are found with a linear Contains check, so a name is stored only once, at the
    /// position where it first appeared.
    /// </summary>
    private void AddAudioPreLoad(NrAudioPreLoad info)
    {

        if (_infoList.Contains(info.FileName) == false)
        {
            _infoList.Add(info.FileName);
        }
    }


    /// <summary>
    /// The logged count includes names that were skipped as duplicates.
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
            NrAudioPreLoad info = new NrAudioPreLoad();
            info.SetData(row);

            if (_infoList.Contains(info.FileName) == false)
            {
                _infoList.Add(info.FileName);
            }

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
    /// Returns the live list, not a copy.
    /// </summary>
    public List<string> GetList()
    {
        return _infoList;
    }

    #endregion
}
