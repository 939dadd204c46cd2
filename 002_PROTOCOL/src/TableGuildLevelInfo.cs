/*
 * Singleton map from guild level to its row, with a separately tracked maximum level. Add(ISetRow)
 * and LoadTXT both insert with Dictionary.Add, so a repeated GUILD_LV throws ArgumentException.
 * Both then set m_maxGuildLevel to the inserted row's GUILD_LV.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class TableGuildLevelInfo : NrTSingleton<TableGuildLevelInfo>, ITable
{
    public Dictionary<int, NrGuildLevelInfo> m_GuildLevelData = new Dictionary<int, NrGuildLevelInfo>();
   
    /// <summary>
    /// Holds the GUILD_LV of the last row added. It is the highest level only when rows arrive in
    /// ascending order; for example, levels 1, 2, 3 leave 3.
    /// </summary>
    private int m_maxGuildLevel;
    
    private TableGuildLevelInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrGuildLevelInfo info = isr as NrGuildLevelInfo;

        this.m_GuildLevelData.Add(info.GUILD_LV, info);
        this.m_maxGuildLevel = info.GUILD_LV;
    }

    private void CommonParse(ValtaNix.NDataReader dr)
    {
        if (false == dr.BeginSection("[Table]"))
            return;

        // Reset to 0 before parsing, so a [Table] section with no rows leaves GetMaxLevel
        // returning 0.
        this.m_maxGuildLevel = 0;
        int count = 0;

        foreach (ValtaNix.NDataReader.Row row in dr)
        {
            NrGuildLevelInfo info = new NrGuildLevelInfo();

            row.GetColumn(0, out info.GUILD_LV);
            row.GetColumn(1, out info.TOTAL_EXP);
            row.GetColumn(2, out info.TOTAL_MEMBER);


            this.m_GuildLevelData.Add(info.GUILD_LV, info);

            this.m_maxGuildLevel = info.GUILD_LV;

            ++count;
        }
        NDebug.Log("LevelExpInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
		ValtaNix.NDataReader dr = new NDataReader();
		if (MonoPatch.Helper_TxtToGameData(filepath, ref dr) == true)
		{
        	this.CommonParse(dr);		
		}
    }

    public NrGuildLevelInfo Get(int level)
    {
        if (this.m_GuildLevelData.ContainsKey(level) == true)
        {
            return this.m_GuildLevelData[level];
        }
        return null;
    }

    public int GetMaxLevel()
    {
        return this.m_maxGuildLevel;
    }
}
