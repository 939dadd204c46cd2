/*
 * Opens the scrolling notify dialog with the text for TextKey from the Notify group. It keeps the
 * trigger waiting for ShowTime real seconds and closes the dialog when the time is up.
 */
using UnityEngine;
using ValtaNix;

public class Action_NotifyWait : EventTriggerSystem.Action
{
    public string TextKey = string.Empty;
    public float ShowTime = 3.0f;

    private float _StartTime;

    public Action_NotifyWait()
    {

    }

    public override void Init()
    {
        _StartTime = Time.realtimeSinceStartup;

        QuestScrollNotifyDlg dlg = UIFormManager.Instance.OpenUIForm<QuestScrollNotifyDlg>("QuestTalk_PrintUI_Notify2", TsLoadRequest.LoadType.None, "UI Root (2D)");
        // If the dialog fails to open, the timer still runs and the close is still attempted.
        if (null != dlg)
        {
            string finTextContent = ValtaNix.NTextManager.Instance.GetText("Notify", TextKey, string.Empty);
            dlg.SetMessage(finTextContent);
        }
    }

    public override bool Execute()
    {
        return !IsNext();
    }

    public override bool IsNext()
    {
        if (Mathf.Abs(_StartTime - Time.realtimeSinceStartup) >= ShowTime)
        {
            UIFormManager.Instance.CloseUIForm<QuestScrollNotifyDlg>(string.Empty);
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return string.Format("{0}를 {1}초 동안 공지한다.", TextKey, ShowTime);
    }
}
