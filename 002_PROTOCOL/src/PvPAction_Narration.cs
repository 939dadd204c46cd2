/*
 * A narration step in which OnActive resolves the text and Init fetches the PvP dialog, shows the
 * text and clears the dialog's IsNextNarration flag. The step holds until that flag turns true,
 * and then the narration is hidden.
 */
using UnityEngine;
using System;
using EventTriggerSystem;
using ValtaNix;

public class PvPAction_Narration : EventTriggerSystem.Action
{
    public string TextKey = string.Empty;
    private string Textmsg = string.Empty;

    private float _StartTime;
    private AttackMainPvPDlg dlg;

    public override void OnActive()
    {
		Textmsg = NTextManager.Instance.GetText("PvP", TextKey, string.Empty);
    }

    public override void Init()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        dlg.set_narration_text(Textmsg);
        dlg.IsNextNarration = false;
        _StartTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        // Returning the negation of IsNext means the hide call runs from here as soon as the
        // dialog sets the flag.
        return !IsNext();
    }

    public override bool IsNext()
    {
        if (dlg.IsNextNarration)
        {
            dlg.inactive_narration_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
		return string.Format("{0}자막을 출력 한다",TextKey);
    }
}
