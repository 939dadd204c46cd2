/*
 * Fills one daily achievement row from consecutive columns and resolves its title and status texts
 * through NTextManager. Kind, Palace_Level and Step are the keys TableDayAchievementInfo files the
 * row under, and Type is the value its IsMatchType compares.
 */
using System;
using ValtaNix;
using UnityEngine;

public class NrDayAchievementInfo : ISetRow
{
    public int Kind;
    public string ConditionText = string.Empty;
    public Byte Step;
    public int Param;
    public Byte Type;
    public long Reward_TimeSubtract;
    public int Reward_Gold;
    public int Reward_Exploit;
    public int Reward_Cash;

    public string Lang_Type = string.Empty;
    public string Lang_Idx = string.Empty;
    public string Title_Text = string.Empty;

    public string Status_Lang_Type = string.Empty;
    public string Status_Lang_Idx = string.Empty;
    public string Status_Text = string.Empty;

    public int Effect_Condition;
    
    public int Palace_Level;

    public NrDayAchievementInfo()
    {
    }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int column = 0;

        row.GetColumn(column++, out this.Kind);
        row.GetColumn(column++, out this.ConditionText);
        row.GetColumn(column++, out this.Step);
        row.GetColumn(column++, out this.Param);
        row.GetColumn(column++, out this.Type);

        row.GetColumn(column++, out this.Reward_TimeSubtract);
        row.GetColumn(column++, out this.Reward_Gold);
        row.GetColumn(column++, out this.Reward_Exploit);
        row.GetColumn(column++, out this.Reward_Cash);
        
        // Title_Text's own column is still read so the column counter stays aligned. The value is
        // then replaced by the text looked up with Lang_Type and Lang_Idx.
        row.GetColumn(column++, out Lang_Type);
        row.GetColumn(column++, out Lang_Idx);
        row.GetColumn(column++, out Title_Text);
		Title_Text = ValtaNix.NTextManager.Instance.GetText(Lang_Type, Lang_Idx);
		
		// Works the same way as the title: the raw Status_Text column is consumed and then
		// overwritten by the looked-up text.
		row.GetColumn(column++, out Status_Lang_Type);
        row.GetColumn(column++, out Status_Lang_Idx);
        row.GetColumn(column++, out Status_Text);
		Status_Text = ValtaNix.NTextManager.Instance.GetText(Status_Lang_Type, Status_Lang_Idx);

		row.GetColumn(column++, out this.Effect_Condition);


        row.GetColumn(column++, out Palace_Level);
    }
}
