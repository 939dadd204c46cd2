/*
 * Shows one line of quest dialogue in the talk dialog, with a portrait on the configured side, and
 * waits for the player to move on. OnActive splits the text for TextKey on '^'. Init opens the
 * dialog, fills it and registers OnClick. Execute polls until a click, the dialog's next button or
 * the quest skip flag sets _IsClick, and OnDeActive removes the callback again. Init indexes
 * TalkInfo, so OnActive must have run first.
 */
using UnityEngine;
using System;
using Simulator;
using ValtaNix;

public class Action_QuestTalk : EventTriggerSystem.Action
{
	/// <summary>
	/// Slots of the '^'-split text. Slot 0 is not read, so the entry needs at least four pieces.
	/// </summary>
	protected enum TEXT_INFO
	{
		PORTRAIT = 1,
		NAME = 2,
		TALK = 3
	}
    public QuestTalkDlg._QUEST_TALK_SIDE	Side;
	public QuestTalkDlg._QUEST_TALK_DIALOGUE		Dialogue;
	public QuestTalkDlg._QUEST_TALK_EMOTION			Emotion;
    protected string[]				TalkInfo;
    protected bool					_IsClick;
    /// <summary>
    /// Seconds after Init during which OnClick ignores clicks.
    /// </summary>
    protected float					_BlockClickTime;
    protected float					_StartTalkTime;

    public string					TextKey = string.Empty;

	protected float					_SkipTime = 5.0f;

    public override void OnActive()
    {
       string txt = NTextManager.Instance.GetText("QuestTalk", TextKey, string.Empty);
       TalkInfo = txt.Split('^');
    }

	public override void OnDeActive()
	{
		QuestTalkDlg QuestTDlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if( null!= QuestTDlg )
		{
			QuestTDlg.RemoveClickFunc(OnClick);
		}
	}

	public bool IsShow()
	{
		return true;
	}

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);

		QuestTalkDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if( null!= Dlg )
		{
			Dlg.SetSkipButton();
		}

        _IsClick = false;
        _StartTalkTime = 0.0f;

		if( IsShow() == true )
		{
			// begin GUI 노출시키기
			if( string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) == false || string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.TALK]) == false )
			{
				if( string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) == false || string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.NAME]) == false )
				{
					QuestTalkDlg QuestCharDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
					QuestCharDlg.SetChar(Side, TalkInfo[(int)TEXT_INFO.PORTRAIT]);
				}

				QuestTalkDlg QuestTDlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
				QuestTDlg.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], true);

				QuestTDlg.SetDialogue(Side, Dialogue, true);
				QuestTDlg.SetEmotion(Side, Emotion, true);

				// end GUI 노출시키기
			}
		}
		else
		{
			_IsClick = true;
		}

		QuestTalkDlg QuestTDlgForCallBack = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
        QuestTDlgForCallBack.AddClickFunc(OnClick);
        // Clearing the next-button flag keeps a press left over from an earlier talk from ending
        // this one on the first Execute.
        QuestTDlgForCallBack.QuestTalkNextButtonCheck = false;

		// The click block window in OnClick is measured from this stamp.
		_StartTalkTime = Time.realtimeSinceStartup;
    }
    
	public override bool Execute()
	{
        // DlgQuestSkipButton에서 클릭한 것으로 간주
        if (NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck)
        {
            _IsClick = true;
            return false;
        }

        QuestTalkDlg QuestTDlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
        // A press of the dialog's next button counts as a click, and Execute then returns false,
        // as on the skip path.
        if (null != QuestTDlg && QuestTDlg.QuestTalkNextButtonCheck)
        {
            _IsClick = true;
            return false;
        }
        return !_IsClick;
	}

    public override bool IsNext()
    {
        return true;
    }

    void OnClick(System.Object sender, EventArgs e)
    {
		// Example: with _BlockClickTime at 0.5, a click 0.3 seconds after Init returns here and
		// leaves _IsClick unset, while a click at 0.6 seconds ends the wait.
		if( Math.Abs(_StartTalkTime - Time.realtimeSinceStartup) < _BlockClickTime )
		{
			return;
		}

		_IsClick = true;
    }

    public override string GetComment()
    {
        return string.Format("{0} 멘사를 {1}를 띄우기 한다.", TextKey, Side.ToString());
    }
}
