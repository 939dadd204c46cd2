/*
 * Defines an achievement step row and a singleton table that groups the rows by Kind, then by
 * Step. Rows come in through Add or through LoadTXT's own parse of the "[Table]" section. Both
 * paths drop rows whose Kind is 19 and keep the first row for each Kind and Step pair. The Get
 * overloads return either all the steps of a Kind or a single step, and null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;

public class NrAchievementInfo : ISetRow
{
    public int Kind;
    public string ConditionText = string.Empty;
    public byte Step;
    public int Param;

    public int RewardRice;
    public int RewardTree;
    public int RewardExp;
    public int RewardCash;

    public string TitleText_Type = string.Empty;
    public string TitleText_Idx = string.Empty;
    public string TitleText = string.Empty;

    public string StatusText_Type = string.Empty;
    public string StatusText_Idx = string.Empty;
    public string StatusText = string.Empty;

    public int effect_condition;

    /// <summary>
    /// Columns 0 to 14 are read in order: Kind, ConditionText, Step, Param, the four rewards, the
    /// title type, index and text, the status type, index and text, and effect_condition.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int i = 0;
        row.GetColumn(i++, ref Kind);
        row.GetColumn(i++, ref ConditionText);
        row.GetColumn(i++, ref Step);
        row.GetColumn(i++, ref Param);
        row.GetColumn(i++, ref RewardRice);
        row.GetColumn(i++, ref RewardTree);
        row.GetColumn(i++, ref RewardExp);
        row.GetColumn(i++, ref RewardCash);

        row.GetColumn(i++, ref TitleText_Type);
        row.GetColumn(i++, ref TitleText_Idx);
        row.GetColumn(i++, ref TitleText);
        // The title text from column 10 is replaced by the localized text for the type and index
        // that were just read. The status text from column 13 is replaced in the same way.
        TitleText = NTextManager.Instance.GetText(TitleText_Type, TitleText_Idx, string.Empty);

        row.GetColumn(i++, ref StatusText_Type);
        row.GetColumn(i++, ref StatusText_Idx);
        row.GetColumn(i++, ref StatusText);
        StatusText = NTextManager.Instance.GetText(StatusText_Type, StatusText_Idx, string.Empty);

        row.GetColumn(i++, ref effect_condition);
    }
}


public class TableAchievementInfo : NrTSingleton<TableAchievementInfo> , ITable
{
    /// <summary>
    /// The outer key is Kind and the inner key is Step. For example, rows (Kind 3, Step 1) and
    /// (Kind 3, Step 2) share one inner dictionary that holds two entries.
    /// </summary>
    private Dictionary<int, Dictionary<byte, NrAchievementInfo>> achievementInfoList = new Dictionary<int, Dictionary<byte, NrAchievementInfo>>();

    TableAchievementInfo()
    {
    }

    public bool Initialize()
    {
        return true;
    }

    public void Add(ISetRow isr)
    {
        NrAchievementInfo info = isr as NrAchievementInfo;

        // Rows with Kind 19 are discarded before anything else is done.
        if (info != null && info.Kind == 19)
            return;

        if (info != null)
        {
            AddAchievementInfo(info);
        }
        else
        {
            Debug.LogError("NrAchievementInfo cast error!");
        }
    }
    /// <summary>
    /// An inner dictionary is created the first time a Kind is seen. A later row with the same Step
    /// is ignored, so the first row stays.
    /// </summary>
    private void AddAchievementInfo(NrAchievementInfo info)
    {
        if (achievementInfoList.ContainsKey(info.Kind) == false)
        {
            Dictionary<byte, NrAchievementInfo> list = new Dictionary<byte, NrAchievementInfo>();
            achievementInfoList.Add(info.Kind, list);
        }

        if (achievementInfoList[info.Kind].ContainsKey(info.Step) == false)
        {
            achievementInfoList[info.Kind].Add(info.Step, info);
        }
    }

    void CommonParse(NDataReader dr)
    {
        if (!dr.BeginSection("[Table]"))
        {
            return;
        }

        int count = 0;

        foreach (NDataReader.Row row in dr)
        {
            NrAchievementInfo info = new NrAchievementInfo();

            info.SetData(row);

            // Kind 19 rows are skipped here as well, and they are left out of the logged count.
            if (info.Kind == 19)
                continue;

            if (achievementInfoList.ContainsKey(info.Kind) == false)
            {
                Dictionary<byte, NrAchievementInfo> list = new Dictionary<byte, NrAchievementInfo>();
                achievementInfoList.Add(info.Kind, list);
            }

            if (achievementInfoList[info.Kind].ContainsKey(info.Step) == false)
            {
                achievementInfoList[info.Kind].Add(info.Step, info);
            }

            // Duplicate Step rows are still counted, even though they were not stored.
            ++count;
        }

        NDebug.Log("achievement Count = {0}", count);
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    /// <summary>
    /// Returns the live inner dictionary for a Kind, so changes made through it alter the table.
    /// </summary>
    public Dictionary<byte, NrAchievementInfo> Get(int kind)
    {
        if( achievementInfoList.ContainsKey(kind) == false )
        {
            return null;
        }

        return achievementInfoList[kind];
    }

    public Dictionary<int, Dictionary<byte, NrAchievementInfo>> GetList()
    {
        return achievementInfoList;
    }

    /// <summary>
    /// Returns null when either the Kind or the Step is absent.
    /// </summary>
    public NrAchievementInfo Get(int kind, byte step)
    {
        if (achievementInfoList.ContainsKey(kind) == false)
        {
            return null;
        }

        if (achievementInfoList[kind].ContainsKey(step) == false)
        {
            return null;
        }

        return achievementInfoList[kind][step];
    }
}
