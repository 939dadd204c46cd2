/*
 * Hides quest talk portraits and then refreshes the PvP main HUD, doing all of its work in Init.
 * Which portraits are hidden depends on Direction. After that, the action closes the selected-unit
 * panel and asks AttackMainPvPDlg to update its general and soldier side UI.
 */
using UnityEngine;

public class PvPAction_QuestTalkHide : EventTriggerSystem.Action {
	public QuestTalkDlg._QUEST_TALK_SIDE Direction = QuestTalkDlg._QUEST_TALK_SIDE.ALL;

	public override void Init()
	{
		byte packageKind		= NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
		byte groupKind			= NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
		short questKind			= NrTSingleton<QuestManager>.Instance.SelectQuestKind;
		
		// For ALL, both side controllers are hidden on the dialog if one is found, and then the
		// dialog is closed. For LEFT or RIGHT, the dialog goes through OpenUIForm and only that
		// side is hidden, so the dialog stays up.
		switch(Direction)
		{
		case QuestTalkDlg._QUEST_TALK_SIDE.ALL:
			QuestTalkDlg	kDlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			
			if(null != kDlg)
			{
				kDlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.LEFT, false);
				kDlg.ShowCharController(QuestTalkDlg._QUEST_TALK_SIDE.RIGHT, false);
			}
			UIFormManager.Instance.CloseUIForm<QuestTalkDlg>(string.Empty);
			break;
		case QuestTalkDlg._QUEST_TALK_SIDE.LEFT:
		case QuestTalkDlg._QUEST_TALK_SIDE.RIGHT:
			QuestTalkDlg	kDlg2 = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
			
			if(null != kDlg2)
			{
				kDlg2.ShowCharController(Direction, false);
			}
			break;
		}
		
		UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);
		
		// OpenUIForm runs before GetUIForm, so the PvP main dialog is requested before it is
		// looked up and updated.
		UIFormManager.Instance.OpenUIForm<AttackMainPvPDlg>("AttackMain_PVP10", TsLoadRequest.LoadType.None, "UI Root (2D)");
		AttackMainPvPDlg SideUIDlg	= UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		
		SideUIDlg.UpdateGeneralSideUI();	// 장군 정보창 & 병사 정보창 갱신		
	}

	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0} 대사창을 숨긴다.", Direction.ToString()); }
}
