/*
 * A talk step that replaces the PvP main dialog with the quest talk dialog and shows one line of a
 * character's speech. OnActive splits a '^'-separated text entry into fields that are read by
 * index. Init closes the PvP and selected-unit dialogs, opens the talk dialog, fills in portrait,
 * name and line, and registers OnClick, which OnDeActive removes. Execute keeps the step running
 * until a click, the dialog's next-button flag or the quest manager's skip flag ends it.
 */
using UnityEngine;
using System;
using EventTriggerSystem;
using ValtaNix;

public class PvPAction_QuestTalk : EventTriggerSystem.Action
{
	/// <summary>
	/// Indices into the split text; index 0 is not read by this class.
	/// </summary>
	protected enum TEXT_INFO
	{
		PORTRAIT = 1,
		NAME,
		TALK,
	}

	protected string[] TalkInfo;
	public QuestTalkDlg._QUEST_TALK_SIDE Side;
	public QuestTalkDlg._QUEST_TALK_DIALOGUE Dialogue;
	public QuestTalkDlg._QUEST_TALK_EMOTION Emotion;

	protected bool _IsClick;
	protected float _BlockClickTime;
	protected float _StartTalkTime;
	protected float _SkipTime = 7.0f;
	public string TextKey = string.Empty;

	public override void OnActive()
	{
		string TalkInfo_txt = NTextManager.Instance.GetText("PvPQuestTalk", TextKey, string.Empty);

		TalkInfo = TalkInfo_txt.Split(new char[] {'^'});		

		// Pads short entries so the later index reads stay in range: "a^b" becomes ["a", "b", "",
		// ""], and an error is logged.
		if(TalkInfo.Length <= (int)TEXT_INFO.TALK)
		{
			Debug.LogError("QuestTalk Text정보가 부족합니다. key:" + TextKey + " text:" + TalkInfo_txt);
			string[] newTalkInfo = new string[(int)TEXT_INFO.TALK + 1];
			int t = 0;
			for(t = 0; t < TalkInfo.Length; ++t)
			{
				newTalkInfo[t] = TalkInfo[t];
			}
			for(; t < newTalkInfo.Length; ++t)
			{
				newTalkInfo[t] = string.Empty;
			}
			TalkInfo = newTalkInfo;
		}
	}

	public override void OnDeActive()
	{
		QuestTalkDlg dlg = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(null != dlg)
		{
			dlg.RemoveClickFunc(OnClick);
		}
	}

	public bool IsShow()
	{
		return true;
	}

	public override void Init()
	{
		UIFormManager.Instance.CloseUIForm<AttackMainPvPDlg>("AttackMain_PVP10");
		UIFormManager.Instance.CloseUIForm<SelectedUnitDlg>(string.Empty);

		QuestTalkDlg off = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
		
		if(null != off)
		{
			off.SetSkipButton();
		}

		_IsClick = false;
		_StartTalkTime = 0.0f;

		if(IsShow() == true)
		{		
			// Talk text, dialogue and emotion are set when a portrait or a line is given, the
			// character when a portrait or a name is; an entry with neither portrait nor line
			// leaves the dialog showing whatever it showed before.
			if(!string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT]) || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.TALK]))
			{
				if(!string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.PORTRAIT])
				   || !string.IsNullOrEmpty(TalkInfo[(int)TEXT_INFO.NAME]))
				{
					QuestTalkDlg dlg = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
					dlg.SetChar(Side, TalkInfo[(int)TEXT_INFO.PORTRAIT]);
				}
				
				QuestTalkDlg dlgtalk = UIFormManager.Instance.OpenUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
				dlgtalk.SetTalk(TalkInfo[(int)TEXT_INFO.NAME], TalkInfo[(int)TEXT_INFO.TALK], true);
				dlgtalk.SetDialogue(Side, Dialogue, true);
				dlgtalk.SetEmotion(Side, Emotion, true);
			}
		}
		else
		{
			_IsClick = true;
		}

		QuestTalkDlg temp = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		// Registered after the dialog has been opened above; OnDeActive removes the same delegate.
		temp.AddClickFunc(OnClick);
		// Cleared so that a next-button press left over from an earlier talk does not end this one
		// on its first Execute call.
		temp.QuestTalkNextButtonCheck = false;
		_StartTalkTime = Time.realtimeSinceStartup;
	}

	public override bool Execute()
	{
		// Any of the three end conditions returns false; the skip flag is read from the quest
		// manager rather than from the dialog.
		if(NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck)
		{
			_IsClick = true;
			return false;
		}		

		QuestTalkDlg temp = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(null != temp && temp.QuestTalkNextButtonCheck)
		{
			_IsClick = true;
			return false;
		}

		return !_IsClick;
	}

	public override bool IsNext()
	{
		// Adds no delay of its own, so advancing depends only on Execute returning false.
		return true;
	}

	void OnClick( object sender, EventArgs e )
	{
		// Clicks arriving within _BlockClickTime seconds of the _StartTalkTime recorded in Init
		// are ignored.
		if(Math.Abs(_StartTalkTime - Time.realtimeSinceStartup) < _BlockClickTime)
		{
			return;
		}

		_IsClick = true;
	}

	public override string GetComment()
	{
		return string.Format("{0} 대사를 {1}에 출력 한다.", TextKey,Side.ToString());
	}
}
