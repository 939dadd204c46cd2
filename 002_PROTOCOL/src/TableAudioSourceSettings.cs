/*
 * Defines per-path audio source settings (volume, pitch and distance ranges, plus priority) and a
 * singleton table that stores them under the lower-cased path. Rows come in through Add or through
 * LoadTXT's parse of the "[Table]" section. In both paths a later row for the same path replaces
 * the earlier one. Get looks up a path exactly as it is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Teldetec.Framework.Stage;
using ValtaNix;

public class NrAudioSourceSettings : ISetRow
{
    public string Path = string.Empty;
    public byte UseRandomVolume;
    public float MinVolume;
    public float MaxVolume;

    public byte UseRandomPitch;
    public float MinPitch;
    public float MaxPitch;

    public byte UseCustomDistance;
    public float MinDistance;
    public float MaxDistance;

    /// <summary>
    /// Starts at 128 before SetData reads column 10 into it.
    /// </summary>
    public int Priority = 128;

    /// <summary>
    /// Columns 0 to 10 map in order to Path, then the volume flag and range, the pitch flag and
    /// range, the distance flag and range, and Priority.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        row.GetColumn(0, ref Path);
        row.GetColumn(1, ref UseRandomVolume);
        row.GetColumn(2, ref MinVolume);
        row.GetColumn(3, ref MaxVolume);
        row.GetColumn(4, ref UseRandomPitch);
        row.GetColumn(5, ref MinPitch);
        row.GetColumn(6, ref MaxPitch);
        row.GetColumn(7, ref UseCustomDistance);
        row.GetColumn(8, ref MinDistance);
        row.GetColumn(9, ref MaxDistance);
        row.GetColumn(10, ref Priority);
    }
}


public class TableAudioSourceSettings : NrTSingleton<TableAudioSourceSettings> , ITable
{
    #region member variable

    public Dictionary<string, NrAudioSourceSettings> _infoList = new Dictionary<string, NrAudioSourceSettings>();

    #endregion

    #region instance function

    TableAudioSourceSettings()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrAudioSourceSettings info = isr as NrAudioSourceSettings;

        if (info != null)
        {
            AddAudioSourceSettings(info);
        }
        else
        {
            Debug.LogError("NrAudioSourceSettings cast error!");
        }
    }

    /// <summary>
    /// Last one wins: an existing entry under the same lower-cased path is removed before the new
    /// one is added, which avoids the exception that Dictionary.Add throws for a duplicate key.
    /// </summary>
    private void AddAudioSourceSettings(NrAudioSourceSettings info)
    {
        if (_infoList.ContainsKey(info.Path.ToLower()))
        {
            _infoList.Remove(info.Path.ToLower());
        }
        _infoList.Add(info.Path.ToLower(), info);
    }


    /// <summary>
    /// Same replace rule as AddAudioSourceSettings. Each row is counted, including rows that
    /// replaced an earlier one.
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
            NrAudioSourceSettings info = new NrAudioSourceSettings();
            info.SetData(row);
            if (_infoList.ContainsKey(info.Path.ToLower()))
            {
                _infoList.Remove(info.Path.ToLower());
            }
            _infoList.Add(info.Path.ToLower(), info);

            ++count;
        }

        NDebug.Log("audio source settings count = {0}", count);
    }

    public void LoadTXT(string filePath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filePath, ref dr))
            CommonParse(dr);
    }

    /// <summary>
    /// The key is not lower-cased here, so callers must pass the path in lower case. For example, a
    /// row with "Sound/Hit" is stored as "sound/hit", and Get("Sound/Hit") returns null.
    /// </summary>
    public NrAudioSourceSettings Get(string path)
    {
        if (_infoList.ContainsKey(path) == false)
            return null;

        return _infoList[path];
    }

    #endregion
}
