/*
 * Loads first-load entries from a Unity Resources text asset into a singleton dictionary keyed by
 * textkey. Entries can be read by key or as the whole dictionary.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class TableFirstLoadInfo : NrTSingleton<TableFirstLoadInfo>
{
    public Dictionary<int, NrFirstLoadInfo> firstLoadInfo = new Dictionary<int, NrFirstLoadInfo>();

    private TableFirstLoadInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// Uses Dictionary.Add, so a duplicate textkey throws ArgumentException instead of being
    /// skipped.
    /// </summary>
    public void Add(int a_nTextKey, NrFirstLoadInfo info)
    {
        firstLoadInfo.Add(a_nTextKey, info);
    }

    public NrFirstLoadInfo Get(int a_nTextKey)
    {
        if (firstLoadInfo.ContainsKey(a_nTextKey) == false)
            return null;

        return firstLoadInfo[a_nTextKey];
    }

    public Dictionary<int, NrFirstLoadInfo> Get()
    {
        return firstLoadInfo;
    }

    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrFirstLoadInfo info = new NrFirstLoadInfo();

            info.SetData(row);

            // Adds through the singleton instance rather than through this. The two are the same
            // table when LoadTXT is called on that instance.
            NrTSingleton<TableFirstLoadInfo>.Instance.Add(info.textkey, info);
            ++count;
        }
        NDebug.Log("TableFirstLoadInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        // The path is a Resources path. The asset's text goes directly to NDataReader.LoadFrom,
        // without the MonoPatch helper that the other loaders use.
        TextAsset txt = Resources.Load(filepath) as TextAsset;
        ValtaNix.NDataReader dr = new NDataReader();
        dr.LoadFrom(txt.text);
        this.CommonParse(dr);
    }
}
