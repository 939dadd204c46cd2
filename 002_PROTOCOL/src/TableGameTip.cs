/*
 * Holds game tips in load order and returns a random one, either from all tips or from those whose
 * level range covers a given level. Tips arrive through Add(ISetRow) or LoadTXT, and duplicates
 * are kept.
 */
using System.Collections.Generic;
using System;
using ValtaNix;
using UnityEngine;

public class TableGameTip : NrTSingleton<TableGameTip>, ITable
{
    public List<NrGameTip> tips = new List<NrGameTip>();
    /// <summary>
    /// Scratch list that Get(int) clears and refills on each call; its contents are valid only
    /// until the next call.
    /// </summary>
    private List<NrGameTip> temptips = new List<NrGameTip>();

    private TableGameTip()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrGameTip data = isr as NrGameTip;
        if (data != null)
        {
            tips.Add(data);
        }
        else
        {
            Debug.LogError("NrGameTip cast error!");
        }
    }

    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrGameTip info = new NrGameTip();
            info.SetData(row);
            this.tips.Add(info);
            ++count;
        }
        NDebug.Log("gametip Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	this.CommonParse(dr);		
		}
    }

    public string Get()
    {
        if (this.tips.Count == 0)
        {
            return string.Empty;
        }
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
        // - 1.
        return this.tips[UnityEngine.Random.Range(0, this.tips.Count)].tip;
    }
	
	public NrGameTip Get(int level)
	{
		if (this.tips.Count == 0)
        {
            return null;
        }
        temptips.Clear();
		for(int i = 0; i < this.tips.Count; i++)
		{
			// Both bounds are inclusive: level 5 matches a tip with range 1 to 5 but not one with
			// range 6 to 10.
			if(level >= this.tips[i].Min_Lv && level <= this.tips[i].Max_Lv)
			{
				temptips.Add(this.tips[i]);
			}
		}
		if (this.temptips.Count == 0)
		{
			return null;
		}
        return this.temptips[UnityEngine.Random.Range(0, this.temptips.Count)];
	}
}
