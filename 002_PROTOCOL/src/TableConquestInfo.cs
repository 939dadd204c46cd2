/*
 * Defines a conquest reward row and a singleton table that keeps every row in a list. Lookups scan
 * the list for a matching step and grade. Rows come in through Add or through LoadTXT's own parse.
 * One Get overload first turns a destruction percentage into a grade from 1 to 5, and the other
 * takes the grade directly.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

public class NrConquestInfo : ISetRow
{
    public int STEP;
    public string LANG_TYPE ="";
    public int LANG_IDX;
    public int PALACE_LV_MIN;
    public int PALACE_LV_MAX;
    public int GOLD_REWARD;
    public int REWARD_GENERAL_KIND;
    public int REWARD_GENERAL_LV;
    public long GRADE;

    public NrConquestInfo()
    {
    }

    /// <summary>
    /// Columns in order: 0 STEP, 1 GRADE, 2 LANG_TYPE, 3 LANG_IDX, 4 and 5 the palace level range,
    /// 6 the gold reward, and 7 and 8 the reward general kind and level.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int index = 0;

        row.GetColumn(index++, ref STEP);
        row.GetColumn(index++, ref GRADE);
        row.GetColumn(index++, ref LANG_TYPE);
        row.GetColumn(index++, ref LANG_IDX);
        row.GetColumn(index++, ref PALACE_LV_MIN);
        row.GetColumn(index++, ref PALACE_LV_MAX);
        row.GetColumn(index++, ref GOLD_REWARD);
        row.GetColumn(index++, ref REWARD_GENERAL_KIND);
        row.GetColumn(index++, ref REWARD_GENERAL_LV);
    }
}

public class TableConquestInfo : NrTSingleton<TableConquestInfo> , ITable
{
    public List<NrConquestInfo> m_conquest_data = new List<NrConquestInfo>();

    TableConquestInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrConquestInfo info = isr as NrConquestInfo;
        m_conquest_data.Add(info);
    }

    /// <summary>
    /// Reads each row itself instead of calling SetData, using an eight-column layout: 0 STEP, 1
    /// GRADE, 2 LANG_IDX, 3 and 4 the palace level range, 5 gold, and 6 and 7 the reward general.
    /// LANG_TYPE keeps its empty default.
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
            NrConquestInfo info = new NrConquestInfo();

            row.GetColumn(0, ref info.STEP);
            row.GetColumn(1, ref info.GRADE);
            row.GetColumn(2, ref info.LANG_IDX);
            row.GetColumn(3, ref info.PALACE_LV_MIN);
            row.GetColumn(4, ref info.PALACE_LV_MAX);
            row.GetColumn(5, ref info.GOLD_REWARD);
            row.GetColumn(6, ref info.REWARD_GENERAL_KIND);
            row.GetColumn(7, ref info.REWARD_GENERAL_LV);
            m_conquest_data.Add(info);
            ++count;
        }

        NDebug.Log("ConquestInfo Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    /// <summary>
    /// Percentages below 51 return null. Bands of 51–59, 60–69, 70–79 and 80–89 map to grades 5, 4,
    /// 3 and 2, and 90 or more maps to grade 1. For example, 75 gives grade 3, and then the first
    /// row with that STEP and grade 3 is returned.
    /// </summary>
    public NrConquestInfo Get(int step, int destroyPercent)
    {
        int grade = 0;

        if (destroyPercent < 51)
        {
            return null;
        }
        else if (51 <= destroyPercent && destroyPercent <= 59)
        {
            grade = 5;
        }
        else if (60 <= destroyPercent && destroyPercent <= 69)
        {
            grade = 4;
        }
        else if (70 <= destroyPercent && destroyPercent <= 79)
        {
            grade = 3;
        }
        else if (80 <= destroyPercent && destroyPercent <= 89)
        {
            grade = 2;
        }
        else
        {
            grade = 1;
        }


        // A linear scan in load order; the first row that matches is returned.
        for (int i = 0; i < m_conquest_data.Count; ++i)
        {
            if (m_conquest_data[i].STEP == step && m_conquest_data[i].GRADE == grade)
                return m_conquest_data[i];
        }

        return null;
    }

    /// <summary>
    /// Same scan as above, but with the grade supplied by the caller. Returns null when no row
    /// matches.
    /// </summary>
    public NrConquestInfo Get(int step, long grade)
    {

        for (int i = 0; i < m_conquest_data.Count; ++i)
        {
            if (m_conquest_data[i].STEP == step && m_conquest_data[i].GRADE == grade)
                return m_conquest_data[i];
        }

        return null;
    }
}
