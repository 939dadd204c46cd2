/*
 * Fills one quest record from a data row by fixed column positions, then turns its prerequisite
 * quest kinds into precondition entries. TableQuest.LoadQuestInfo calls SetData once per row and
 * passes the filled object to Quest.ParseNrQuestInfo.
 */
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;

using Quest;

public class NrQuestInfo
{
    public int QuestKind;
    /// <summary>
    /// Both arrays have two slots: columns 5-6 fill PreQuestKind and columns 7-8 fill
    /// NextQuestKind.
    /// </summary>
    public int[] PreQuestKind = new int[2];
    public int[] NextQuestKind = new int[2];
    public int i32RewardRice;
    public int i32RewardTree;
    public int i32RewardExp;
    public int i32RewardCash;
    public string QuestNameKey = string.Empty;
    public int ReadyBattleTime;

    public List<QuestPreConditionData> PreConditionList = new List<QuestPreConditionData>();

    public NrQuestInfo()
    {
    }

    public void SetData(NDataReader.Row row)
    {
        row.GetColumn(0, ref QuestKind);
        row.GetColumn(5, ref PreQuestKind[0]);
        row.GetColumn(6, ref PreQuestKind[1]);

        row.GetColumn(7, ref NextQuestKind[0]);
        row.GetColumn(8, ref NextQuestKind[1]);

        row.GetColumn(11, ref i32RewardRice);
        row.GetColumn(12, ref i32RewardTree);
        row.GetColumn(13, ref i32RewardExp);
        row.GetColumn(14, ref i32RewardCash);

        row.GetColumn(15, ref QuestNameKey);
        row.GetColumn(17, ref ReadyBattleTime);

        // A negative value becomes 60, while zero is kept as read.
        if ( ReadyBattleTime < 0 )
        {
            ReadyBattleTime = 60;
        }

        // Each positive prerequisite kind becomes a PREQUEST condition whose key is zero-padded to
        // three digits, so 12 gives "000.00.012". A slot holding zero or a negative value adds
        // nothing.
        for ( int i = 0; i < 2; ++i )
        {
            if ( PreQuestKind[i] > 0 )
            {
                PreConditionList.Add( new QuestPreConditionData( QuestPreCondition.PRECONDITION.PREQUEST, string.Format("000.00.{0:000}",PreQuestKind[i]), string.Empty ) );
            }
        }

        NDebug.Log( "[Quest] ReadyBattleTime : {0}", ReadyBattleTime);
    }
}
