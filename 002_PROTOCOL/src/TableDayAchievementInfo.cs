/*
 * Stores daily achievement rows in dictionaries nested by Kind, then Palace_Level, then Step. Rows
 * arrive through Add(ISetRow) or through LoadTXT, whose parser files them itself. Both paths
 * create any missing inner dictionaries and keep the first row for a given key triple. Get,
 * GetMaxStep and IsMatchType share one fallback: if the kind has no group for the requested palace
 * level, they use the level-0 group. If that is missing too, they return null, 0 or false.
 */
using System.Collections.Generic;
using System;
using ValtaNix;
using UnityEngine;

public class TableDayAchievementInfo : NrTSingleton<TableDayAchievementInfo>, ITable
{
    private Dictionary<int, Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>>> dayAchievementInfoList = new Dictionary<int, Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>>>();

    private TableDayAchievementInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrDayAchievementInfo data = isr as NrDayAchievementInfo;
        if (data != null)
        {
            this.AddDayAchievementInfo(data);
        }
        else
        {
            Debug.LogError("NrDayAchievementInfo cast error!");
        }
    }

    /// <summary>
    /// Creates the Kind and Palace_Level levels on first use, so looking up [Kind][Palace_Level]
    /// then succeeds for any added row. A second row with the same Step in that group is dropped.
    /// </summary>
    void AddDayAchievementInfo(NrDayAchievementInfo info)
    {
        if (dayAchievementInfoList.ContainsKey(info.Kind) == false)
        {
            Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>> cur_level = new Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>>();
            dayAchievementInfoList.Add(info.Kind, cur_level);
        }

        if (dayAchievementInfoList[info.Kind].ContainsKey(info.Palace_Level) == false)
        {
            Dictionary<Byte, NrDayAchievementInfo> data = new Dictionary<Byte, NrDayAchievementInfo>();
            dayAchievementInfoList[info.Kind].Add(info.Palace_Level, data);
        }

        if (dayAchievementInfoList[info.Kind][info.Palace_Level].ContainsKey(info.Step) == false)
        {
            dayAchievementInfoList[info.Kind][info.Palace_Level].Add(info.Step, info);
        }
    }

    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrDayAchievementInfo info = new NrDayAchievementInfo();
            info.SetData(row);
			
			// Repeats the nesting steps of AddDayAchievementInfo inline. Any change to how rows
			// are filed must be made in both places.
			if (dayAchievementInfoList.ContainsKey(info.Kind) == false)
            {
                Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>> cur_level = new Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>>();
                dayAchievementInfoList.Add(info.Kind, cur_level);
            }
			
			if (dayAchievementInfoList[info.Kind].ContainsKey(info.Palace_Level) == false)
            {
                Dictionary<Byte, NrDayAchievementInfo> data = new Dictionary<Byte, NrDayAchievementInfo>();
                dayAchievementInfoList[info.Kind].Add(info.Palace_Level, data);
            }

            if (dayAchievementInfoList[info.Kind][info.Palace_Level].ContainsKey(info.Step) == false)
            {
                dayAchievementInfoList[info.Kind][info.Palace_Level].Add(info.Step, info);
            }
            ++count;
        }
        NDebug.Log("day_achievement Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		// Parsing runs only when MonoPatch.Helper_TxtToGameData reports success; otherwise the
		// table is left unchanged.
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	this.CommonParse(dr);		
		}
    }

	/// <summary>
	/// Returns the live nested dictionary, not a copy.
	/// </summary>
	public Dictionary<int, Dictionary<int, Dictionary<Byte, NrDayAchievementInfo>>> GetList()
	{
		return this.dayAchievementInfoList;
    }

	public NrDayAchievementInfo Get(int kind, Byte step, int palaceLevel)
	{
		if(dayAchievementInfoList.ContainsKey(kind) == false)
		{
			return null;
		}
		
		// For example, suppose rows exist for kind 7 at palace levels 0 and 5. Get(7, 1, 3) finds
		// no level 3, so it reads step 1 from the level-0 group.
		if(dayAchievementInfoList[kind].ContainsKey(palaceLevel) == false)
        {
			palaceLevel = 0;
			if(dayAchievementInfoList[kind].ContainsKey(palaceLevel) == false)
			{
            	return null;
			}
        }

		if(dayAchievementInfoList[kind][palaceLevel].ContainsKey(step) == false)
		{
			return null;
		}

		return dayAchievementInfoList[kind][palaceLevel][step];
	}

	public int GetMaxStep(int kind, int palaceLevel)
	{
		if(dayAchievementInfoList.ContainsKey(kind) == false)
		{
			return 0;
		}
		
		if(dayAchievementInfoList[kind].ContainsKey(palaceLevel) == false)
		{
			palaceLevel = 0;
			if(dayAchievementInfoList[kind].ContainsKey(palaceLevel) == false)
			{
				return 0;
			}
		}

		// Counts the distinct steps stored in the group, so steps 1, 2 and 3 give 3. The result is
		// a count, not the largest step value.
		return dayAchievementInfoList[kind][palaceLevel].Count;
	}

	public bool IsMatchType(int kind, Byte type, int palaceLevel)
	{
		if(dayAchievementInfoList.ContainsKey(kind) == false)
		{
			return false;
		}
		
		if(dayAchievementInfoList[kind].ContainsKey(palaceLevel) == false)
		{
			palaceLevel = 0;
			if(dayAchievementInfoList[kind].ContainsKey(palaceLevel) == false)
			{
				return false;
			}
		}

		if(dayAchievementInfoList[kind][palaceLevel].Count <= 0)
		{
			return false;
		}
		
		// Only the row with Step 1 is compared. The group must contain step 1, or the indexer
		// throws KeyNotFoundException.
		if(type != dayAchievementInfoList[kind][palaceLevel][1].Type)
			return false;
		
		return true;
    }
}
