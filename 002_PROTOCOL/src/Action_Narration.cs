/*
 * Shows a subtitle from two text keys in the quest warning dialog for PlayTime real seconds.
 * Execute runs while IsNext is false, and IsNext hides the dialog's text when the time is up.
 */
using UnityEngine;

public class Action_Narration : EventTriggerSystem.Action
{
    public float PlayTime = 0;
    public string TextKey = string.Empty;
    public string TextKey_2 = string.Empty;

    private float _StartTime = 0;

    public Action_Narration()
    {

    }

    public override void OnActive()
    {

    }

    public override void Init()
    {
        QuestWarningDlg dlg = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.set_text(TextKey, TextKey_2);
        _StartTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        // Execute calls IsNext, so the text can be hidden from either call; the dialog is fetched
        // again there instead of being kept in a field.
        return !IsNext();
    }
    public override bool IsNext()
    {
        if (Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            QuestWarningDlg dlg = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            dlg.inactive_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return string.Format(" {0}, {1}를 {2}초 동안 자막을 출력 한다", TextKey, TextKey_2, PlayTime);
    }
}
