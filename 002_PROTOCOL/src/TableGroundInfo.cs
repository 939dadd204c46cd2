/*
 * Singleton map from GROUNDKIND to ground rows, filled through Add(ISetRow) or LoadTXT. Get looks
 * up a row and returns null for an unknown kind, logging a warning.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class TableGroundInfo : NrTSingleton<TableGroundInfo>, ITable
{
    public Dictionary<int, NrGroundInfo> GroundTable = new Dictionary<int, NrGroundInfo>();

    private TableGroundInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

	public void Add(ISetRow isr)
	{
		NrGroundInfo info = isr as NrGroundInfo;
		if (info != null)
		{
			this.AddGroundInfo(info.GROUNDKIND, info);
		}
		else
		{
			Debug.LogError("NrGroundInfo cast error!");
		}
	}
	
    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            ++count;

            NrGroundInfo info = new NrGroundInfo();

            info.SetData(row);

            this.AddGroundInfo(info.GROUNDKIND, info);
        }
        NDebug.Log("GroundInfo Info Count = {0}", count.ToString());
    }
	
	public void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		// Parsing runs only if MonoPatch.Helper_TxtToGameData succeeds.
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	this.CommonParse(dr);		
		}
    }

    /// <summary>
    /// A later row with an existing GROUNDKIND replaces the earlier one, unlike the keyed tables
    /// that keep the first row. The placeholder created for a new key is overwritten by info on the
    /// next step.
    /// </summary>
    public void AddGroundInfo(int groundkind, NrGroundInfo info)
    {
        if (false == this.GroundTable.ContainsKey(groundkind))
        {
            NrGroundInfo temp = new NrGroundInfo();
            this.GroundTable.Add(groundkind, temp);
        }

        this.GroundTable[groundkind] = info;
    }

    public NrGroundInfo Get(int groundkind)
    {
        if (this.GroundTable.ContainsKey(groundkind) == false)
        {
            NDebug.LogWarning("찾을수 없는 ground kind 입니다: {0}", groundkind);
            return null;
        }

        return this.GroundTable[groundkind];
    }
}
