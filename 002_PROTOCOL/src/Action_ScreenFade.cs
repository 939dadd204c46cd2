/*
 * Covers the screen with the warning dialog's overlay at full alpha in the chosen color, with the
 * attack dialog closed, for PlayTime seconds. It then clears the overlay in one step and reopens
 * the attack dialog. The alpha is never stepped in between.
 */
using UnityEngine;
using Simulator;
using System;

public class Action_ScreenFade : EventTriggerSystem.Action
{
    public float PlayTime;
    public float ScreenAlpha = 1;
    public float R;
    public float G;
    public float B;

    float _StartTime;

    UISprite Sprite;

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);

        QuestWarningDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestWarningDlg>("Quest_Warning_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        Dlg.set_selectPotrait_widget_color(new Color(R, G, B));
        Dlg.set_selectPotrait_widget_alpha(1);

        _StartTime = Time.realtimeSinceStartup;
    }

    public override bool Execute()
    {
        // Math.Abs makes the test independent of the order of subtraction. With PlayTime at 0, the
        // first Execute already ends the action.
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            QuestWarningDlg Dlg = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            Dlg.set_selectPotrait_widget_alpha(0.0f);
            UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New5", TsLoadRequest.LoadType.None, "UI Root (2D)");
            return false;
        }

        return true;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format(" {0}초 동안 화면을 페이드 시킨다", PlayTime);
    }
}
