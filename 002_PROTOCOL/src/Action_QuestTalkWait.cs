/*
 * A quest talk line that, once clicked, redraws the name, line, dialogue and emotion with false as
 * the last argument. Unlike the base action, whose IsNext is always true, it reports IsNext only
 * after the click.
 */
using UnityEngine;
using Simulator;

public class Action_QuestTalkWait : Action_QuestTalk
{
    public override bool IsNext()
    {
        if (_IsClick)
        {
			// begin GUI 노출시키기
			QuestTalkDlg QuestTDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
			if( null!= QuestTDlg )
			{
				QuestTDlg.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], false);

				QuestTDlg.SetDialogue(Side, Dialogue, false);
				QuestTDlg.SetEmotion(Side, Emotion, false);
			}
			// end GUI 노출시키기
		}
        return _IsClick;
    }

    public override string GetComment()
    {
        return string.Format("{0} 멘사를 {1}를 띄우기 한다.", TextKey, Side.ToString());
    }
}
