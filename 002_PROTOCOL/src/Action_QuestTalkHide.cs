/*
 * Hides the character portraits of the quest talk dialog and restores the attack screen in one
 * step, since Execute returns false and IsNext returns true straight away. With Direction set to
 * ALL, both sides are hidden on an already open dialog, and the dialog is then closed. With LEFT
 * or RIGHT, only that side is hidden and the dialog stays open.
 */
using UnityEngine;
using Simulator;
using System;

public class Action_QuestTalkHide : EventTriggerSystem.Action
{
    public	QuestTalkDlg._QUEST_TALK_SIDE	Direction = QuestTalkDlg._QUEST_TALK_SIDE.ALL;

    public override void Init()
    {
        switch (Direction)
        {
            case QuestTalkDlg._QUEST_TALK_SIDE.ALL:
				QuestTalkDlg QuestTDlgForAll = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
                if( null!= QuestTDlgForAll )
                {
                    QuestTDlgForAll.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, false);
                    QuestTDlgForAll.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, false);
                }
                UIFormManager.Instance.CloseUIForm<QuestTalkDlg>(string.Empty);
                break;
            case QuestTalkDlg._QUEST_TALK_SIDE.LEFT:
            case QuestTalkDlg._QUEST_TALK_SIDE.RIGHT:
                QuestTalkDlg QuestTDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
                if (null != QuestTDlg)
                {
                    QuestTDlg.ShowCharController(Direction, false);
                }
                break;
        }

        // These two calls run for every Direction, including any value the switch does not handle.
        UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New5", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);
    }

    public override bool Execute()
    {
        return false;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format("{0} 대사창을 끈다.", Direction.ToString());
    }
}
