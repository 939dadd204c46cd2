/*
 * Keeps a singleton map from each BGM type to the ordered list of file names that Add supplies for
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;

public class TableAudioBgmSet : NrTSingleton<TableAudioBgmSet> , ITable
{
    #region member variable

    private Dictionary<string, List<string>> _audioBgmSetList = new Dictionary<string, List<string>>();

    #endregion

    #region instance function

    TableAudioBgmSet()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrAudioBgmSet info = isr as NrAudioBgmSet;

        if (info != null)
        {
            AddInfo(info);
        }
        else
        {
            Debug.LogError("NrAudioBgmSet cast error!");
        }
    }

    /// <summary>
    /// File names are appended in the order they arrive, and the same name can appear more than
    /// once within a type.
    /// </summary>
    private void AddInfo(NrAudioBgmSet info)
    {
        if (_audioBgmSetList.ContainsKey(info.BGM_TYPE) == false)
        {
            List<string> list = new List<string>();
            _audioBgmSetList.Add(info.BGM_TYPE, list);
        }

        _audioBgmSetList[info.BGM_TYPE].Add(info.FILE_NAME);
    }

    /// <summary>
    /// Returns null for an unknown type, otherwise the live list itself.
    /// </summary>
    public List<string> GetList(string bgmType)
    {
        if (_audioBgmSetList.ContainsKey(bgmType) == false)
            return null;

        return _audioBgmSetList[bgmType];
    }

    #endregion
}
