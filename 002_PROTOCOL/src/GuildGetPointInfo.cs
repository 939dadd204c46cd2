/*
 * Singleton list of guild point rows, with a lookup by battle kind and a count range.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class GuildGetPointInfo : NrTSingleton<GuildGetPointInfo>, ITable
{
    public List<NrGuildGetPointInfo> m_get_point_info = new List<NrGuildGetPointInfo>();

    private GuildGetPointInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrGuildGetPointInfo info = isr as NrGuildGetPointInfo;

        m_get_point_info.Add(info);
    }

    /// <summary>
    /// Scans rows in insertion order and returns the first one whose Battle_Kind matches and whose
    /// inclusive range holds count, or null if none does. For example, rows (1, 0-5) and (1, 6-10)
    /// give the second row for Get(1, 6).
    /// </summary>
    public NrGuildGetPointInfo Get(int battleKind, int count)
    {
        for (int i = 0; i < m_get_point_info.Count; i++)
        {
            if (
                m_get_point_info[i].Battle_Kind == battleKind &&
                m_get_point_info[i].Count_Min <= count &&
                m_get_point_info[i].Count_Max >= count
                )
            {
                return m_get_point_info[i];
            }
        }

        return null;
    }
}
