/*
 * Holds the trigger on this talk step until the base class sets _IsClick. On the click, it
 * reapplies the talk text, dialogue and emotion for Side to the quest talk dialog.
 */
using UnityEngine;


public class PvPAction_QuestTalkWait : PvPAction_QuestTalk 
{
	public override bool IsNext() 
	{
		if(base._IsClick == true)
		{
			QuestTalkDlg	kDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");

			if(null != kDlg)
			{				
				kDlg.SetTalk(TalkInfo[2], TalkInfo[3], false);
				kDlg.SetDialogue(Side, Dialogue, false);
				kDlg.SetEmotion(Side, Emotion, false);
			}
			
		}
		
		return _IsClick; 
	}  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0} 대사를 {1}에 출력 하고 클릭을 기다린다.", TextKey, Side.ToString()); }
}
