/*
 * Shows a quest conversation in the scroll dialog and waits for a click before returning to the
 * attack screen. OnActive looks up each non-empty text key and splits the text on '^'. Init opens
 * the dialog, fills in portrait, name and talk from those arrays, and hooks OnClick. Execute then
 * polls until a click or the quest skip flag sets _IsClick. OnActive must run before Init, because
 * Init only reads the arrays that OnActive builds. IsNext closes the scroll dialog and reopens the
 * attack dialog, and Execute reaches it on every poll.
 */
using UnityEngine;
using Simulator;
using ValtaNix;

public class Action_QuestPrint2Wait : EventTriggerSystem.Action
{
    /// <summary>
    /// Slots in a '^'-split entry. Slot 0 is never read, so an entry needs at least four pieces,
    /// such as "x^portrait^name^line".
    /// </summary>
    enum TEXT_INFO
    {
        PORTRAIT = 1,
        NAME = 2,
        TALK = 3
    }

    bool					_IsClick;

    string []				LeftTalkInfo;
    string []				RightTalkInfo;
    string[]				AddTalkInfo;
    public string			LeftTextKey = string.Empty;
    public string			RightTextKey = string.Empty;
    public string			AddTextKey = string.Empty;

    /// <summary>
    /// Next slot of AddTalkInfo to show. It starts at 1 because slot 0 of the split text is
    /// skipped.
    /// </summary>
    int						AddTalkCount = 1;

    public override void OnActive()
    {
        // An empty key leaves its array null. Init picks the left-only, right-only or two-sided
        // layout from which arrays are null.
        if (LeftTextKey != string.Empty)
        {
            string txt = NTextManager.Instance.GetText("QuestTalk", LeftTextKey, string.Empty);
            LeftTalkInfo = txt.Split('^');
        }
        if (RightTextKey != string.Empty)
        {
            string txt = NTextManager.Instance.GetText("QuestTalk", RightTextKey, string.Empty);
            RightTalkInfo = txt.Split('^');
        }
        if (AddTextKey != string.Empty)
        {
            string txt = NTextManager.Instance.GetText("QuestTalk", AddTextKey, string.Empty);
            AddTalkInfo = txt.Split('^');
        }
    }

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);

		QuestScrollDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if( null!= Dlg )
		{
			Dlg.SetSkipButton();
		}

        AddTalkCount = 1;
        _IsClick = false;

        if (LeftTalkInfo != null && RightTalkInfo == null)
        {
			QuestScrollDlg QuestSDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if( null!= QuestSDlg )
			{
				QuestSDlg.SetLeftChar(LeftTalkInfo[(int)TEXT_INFO.PORTRAIT]);
				QuestSDlg.SetLeftName(LeftTalkInfo[(int)TEXT_INFO.NAME]);
				QuestSDlg.SetTalk(LeftTalkInfo[(int)TEXT_INFO.TALK]);
			}
        }
        else if (LeftTalkInfo == null && RightTalkInfo != null)
        {
            QuestScrollDlg QuestSDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if( null!= QuestSDlg )
			{
				QuestSDlg.SetRightChar(RightTalkInfo[(int)TEXT_INFO.PORTRAIT]);
				QuestSDlg.SetRightName(RightTalkInfo[(int)TEXT_INFO.NAME]);
				QuestSDlg.SetTalk(RightTalkInfo[(int)TEXT_INFO.TALK]);
			}
        }
        else if (LeftTalkInfo != null && RightTalkInfo != null)
        {
			QuestScrollDlg QuestSDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if( null!= QuestSDlg )
			{
				QuestSDlg.SetCharAll(LeftTalkInfo[(int)TEXT_INFO.PORTRAIT], RightTalkInfo[(int)TEXT_INFO.PORTRAIT]);
				QuestSDlg.SetNameAll(LeftTalkInfo[(int)TEXT_INFO.NAME], RightTalkInfo[(int)TEXT_INFO.NAME]);
				QuestSDlg.SetTalk(LeftTalkInfo[(int)TEXT_INFO.TALK]);
			}
        }

        QuestScrollDlg tempDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if( null!= tempDlg )
		{
			tempDlg.Click = OnClick;
		}
    }

    public override bool Execute()
    {
        // DlgQuestSkipButton에서 클릭한 것으로 간주
        if(NrTSingleton<QuestManager>.Instance.QuestTalkSkipButtonCheck)
        {
            _IsClick = true;
            // This path returns before IsNext is called, so the scroll dialog is not closed and
            // the attack dialog is not reopened here.
            return false;
        }

        return !IsNext();
    }

    public override bool IsNext()
    {
        if (_IsClick)
        {
            UIFormManager.Instance.CloseUIForm<QuestScrollDlg>(string.Empty);
            UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New5", TsLoadRequest.LoadType.None, "UI Root (2D)");
        }
        return _IsClick;
    }

    public override string GetComment()
    {
        return string.Format("왼쪽에 {0}를 오른쪽에 {1}을 출력한다", LeftTextKey, RightTextKey);
    }

    /// <summary>
    /// Each click shows the next extra line, and the wait ends when the counter reaches the array
    /// length. Example: "x^a^b" splits into three pieces. The first click shows "a" and leaves the
    /// counter at 2. The second click shows "b" and moves the counter to 3, which equals the length
    /// and sets _IsClick.
    /// </summary>
    public void OnClick()
    {
        if (AddTalkInfo != null)
        {
			QuestScrollDlg QuestSDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if( null!= QuestSDlg )
			{
				QuestSDlg.SetTalk(AddTalkInfo[AddTalkCount++]);
			}
            if (AddTalkCount >= AddTalkInfo.Length)
            {
                _IsClick = true;

				QuestScrollDlg tempDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
				if( null!= tempDlg )
				{
					// Unhooking the callback stops later clicks from reading past the end of
					// AddTalkInfo.
					tempDlg.Click = null;
				}
            }
        }
        else
        {
            // Without extra lines, the first click ends the wait.
            _IsClick = true;
			QuestScrollDlg tempDlg = UIFormManager.Instance.GetUIForm<QuestScrollDlg>("QuestTalk_PrintUI_New2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if( null!= tempDlg )
			{
				tempDlg.Click = null;
			}
        }
    }
}
