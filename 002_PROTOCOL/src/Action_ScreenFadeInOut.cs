/*
 * Runs a fade of the warning dialog's overlay in the chosen color, leaving the animation to the
 * dialog's fade_in or fade_out, and waits PlayTime seconds for it. Init closes the attack dialog,
 * sets the color and starts the fade. Execute returns the negation of IsNext, so it keeps
 * returning true until the time has passed.
 */
using UnityEngine;
using Simulator;
using System;

public class Action_ScreenFadeInOut : EventTriggerSystem.Action
{
    public enum Type {FadeIn = 0, FadeOut = 1}

    public Type FadeType;
    public float PlayTime;
    public float ScreenAlpha;
    public float R;
    public float G;
    public float B;


    float _StartTime;
    
    public override void OnActive()
    {

    }

    public override void Init()
    {
        UIFormManager.Instance.CloseUIForm<AttackMainDlg>(string.Empty);

		QuestWarningDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestWarningDlg>("Quest_Warning_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        Dlg.set_selectPotrait_widget_color(new Color(R, G, B));

        _StartTime = Time.realtimeSinceStartup;

		if( FadeType == Type.FadeIn )
		{
			Dlg.fade_in( PlayTime, ScreenAlpha );
		}
		else
		{
			Dlg.fade_out( PlayTime, ScreenAlpha );
		}
    }

    public override bool Execute()
    {
		return !IsNext();
    }

    public override bool IsNext()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
			// Only a fade-out brings the attack dialog back; after a fade-in it stays closed. This
			// runs on every IsNext call once time is up, including the call Execute makes.
			if( FadeType == Type.FadeOut )
			{
				UIFormManager.Instance.OpenUIForm<AttackMainDlg>("AttackMain_New5", TsLoadRequest.LoadType.None, "UI Root (2D)");
			}
			return true;
        }
        return false;
    }

    public override string GetComment()
    {
		if( FadeType == Type.FadeIn )
		{
			return string.Format(" {0}초 동안 화면을 페이드 인 시킨다", PlayTime);
		}
		else
		{
			return string.Format(" {0}초 동안 화면을 페이드 아웃 시킨다", PlayTime);
		}
    }
}
