/*
 * Blinks a colored overlay of the warning dialog for PlayTime seconds. Init opens the overlay at
 * zero alpha and derives the length of each half blink. Execute rebuilds a linear alpha curve
 * whenever a half ends, alternating between rising from 0 to ScreenAlpha and falling back. It
 * samples the curve on each call and closes the dialog once PlayTime has passed.
 */
using UnityEngine;
using System;

public class Action_ScreenBlink : EventTriggerSystem.Action
{
    const float DivideTime = 2.0f;

    public float PlayTime;
    public float CountPerSecond;
    public float ScreenAlpha;
    public float R;
    public float G;
    public float B;


    float _StartTime;

    float _CheckedTime;
    float _RenderTime;

    float _StarAlpha;
    float _EndAlpha;

    AnimationCurve _Alphalinear;

    public override void Init()
    {
        QuestWarningDlg Dlg = UIFormManager.Instance.OpenUIForm<QuestWarningDlg>("Quest_Warning_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        Dlg.set_selectPotrait_widget_color(new Color(R, G, B));
        Dlg.set_selectPotrait_widget_alpha(0);

        _StartTime = Time.realtimeSinceStartup;

        // Each blink has a rising half and a falling half. Example: CountPerSecond of 2 gives 1 /
        // (2 * 2) = 0.25 seconds per half, so four halves, or two full blinks, fit in each second.
        _RenderTime = 1.0f / (CountPerSecond * DivideTime);
    }

    public override bool Execute()
    {
        if (Math.Abs(_StartTime - Time.realtimeSinceStartup) > PlayTime)
        {
            UIFormManager.Instance.CloseUIForm<QuestWarningDlg>(string.Empty);
            return false;
        }


        if (Math.Abs(_CheckedTime - Time.realtimeSinceStartup) >= _RenderTime)
        {
            // _EndAlpha starts at 0, so with a nonzero ScreenAlpha the first half rises. A
            // ScreenAlpha of 0 makes every half flat at zero.
            if (_EndAlpha != ScreenAlpha)
            {
                _StarAlpha = 0;
                _EndAlpha = ScreenAlpha;
            }
            else
            {
                _StarAlpha = ScreenAlpha;
                _EndAlpha = 0;
            }


            // The curve is keyed on absolute real time, which is why Evaluate is given the current
            // clock.
            _Alphalinear = AnimationCurve.Linear(Time.realtimeSinceStartup, _StarAlpha, Time.realtimeSinceStartup + _RenderTime, _EndAlpha);
            _CheckedTime = Time.realtimeSinceStartup;
        }

        QuestWarningDlg Dlg = UIFormManager.Instance.GetUIForm<QuestWarningDlg>("Quest_Warning_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        Dlg.set_selectPotrait_widget_alpha(_Alphalinear.Evaluate(Time.realtimeSinceStartup));
        return true;
    }

    public override bool IsNext()
    {
        return true;
    }

    public override string GetComment()
    {
        return string.Format(" {0}초 동안 화면을 1초에 {1}번 깜박인다", PlayTime, CountPerSecond);
    }
}
