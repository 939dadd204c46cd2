/*
 * Defines a basic achievement row and a singleton table that maps each achievement Kind to its
 * row. Rows enter through Add or through LoadTXT's own parse of the "[Table]" section. Get looks
 * up a Kind, and GetKeys exposes every Kind that is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;

public class NrAchievementBasic : ISetRow
{
    public int Kind;
    public string Title = string.Empty;
    public int RewardCash;
    public int Condition;
    public int RequireKind;
    public int RequireActionFlag;
    public string TextGroup = string.Empty;
    public string FirstKey = string.Empty;
    public string CompleteKey = string.Empty;
    public string ButtonIcon = string.Empty;
    public string TitleKey = string.Empty;

    /// <summary>
    /// Reads columns 0 to 10 by fixed index, then replaces Title with the localized text for the
    /// TextGroup and TitleKey pair, so the Title read from column 1 is overwritten.
    /// </summary>
    public void SetData(ValtaNix.NDataReader.Row row)
    {
        row.GetColumn(0, ref Kind);
        row.GetColumn(1, ref Title);
        row.GetColumn(2, ref RewardCash);
        row.GetColumn(3, ref Condition);
        row.GetColumn(4, ref RequireKind);
        row.GetColumn(5, ref RequireActionFlag);
        row.GetColumn(6, ref TextGroup);
        row.GetColumn(7, ref FirstKey);
        row.GetColumn(8, ref CompleteKey);
        row.GetColumn(9, ref ButtonIcon);
        row.GetColumn(10, ref TitleKey);
        Title = NTextManager.Instance.GetText(TextGroup, TitleKey, string.Empty);
    }
}


public class TableAchievementBasic : NrTSingleton<TableAchievementBasic> , ITable
{
    private Dictionary<int, NrAchievementBasic> achievementBasicInfo = new Dictionary<int, NrAchievementBasic>();

    TableAchievementBasic()
    {
    }

    public bool Initialzie()
    {
        return true;
    }

    /// <summary>
    /// A Kind that is already present makes Dictionary.Add throw an ArgumentException, so each Kind
    /// must appear only once across all the rows that are added.
    /// </summary>
    public void Add(ISetRow isr)
    {
        NrAchievementBasic row = isr as NrAchievementBasic;
        if (row != null)
        {
            achievementBasicInfo.Add(row.Kind, row);
        }
        else
        {
            Debug.LogError("NrAchievementBasic cast error!");
        }
    }

    /// <summary>
    /// Adds rows straight to the dictionary. As in Add, a repeated Kind throws, and this stops the
    /// parse at that row.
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
            NrAchievementBasic info = new NrAchievementBasic();
            info.SetData(row);

            ++count;

            achievementBasicInfo.Add(info.Kind, info);
        }
    }

    public void LoadTXT(string filepath)
    {
        NDataReader dr = new NDataReader();

        if (MonoPatch.Helper_TxtToGameData(filepath, ref dr))
            CommonParse(dr);
    }

    /// <summary>
    /// Returns null when the Kind was never loaded.
    /// </summary>
    public NrAchievementBasic Get(int kind)
    {
        if (achievementBasicInfo.ContainsKey(kind) == false)
        {
            return null;
        }

        return achievementBasicInfo[kind];
    }

    /// <summary>
    /// Returns the dictionary's live key collection, which reflects rows added later.
    /// </summary>
    public Dictionary<int, NrAchievementBasic>.KeyCollection GetKeys()
    {
        return achievementBasicInfo.Keys;
    }
}
