/*
 * A mission action that counts presses tracked in the dialog's quest_ClickCount_Minus. Init zeroes
 * the counter and shows the info text, Execute shows the progress line and returns false once the
 * target is met, and IsNext hides the text once 0.8 s of real time has passed after that.
 */
using UnityEngine;
using System;
using EventTriggerSystem;
using ValtaNix;

public class PvPAction_Mission_UIBtn_Minus : EventTriggerSystem.Action
{
    public  int     ClickNumber;
    private int     UnitKind;

    private AttackMainPvPDlg dlg;

    public bool Info_Active;
    private float _StartTime;
    private bool isComplete;
    private string TextMsgInfo;
    private float PlayTime = 0.8f;
    public string TextKey_Info = string.Empty;

    /// <summary>
    /// Must run before Init, which relies on the dialog fetched here.
    /// </summary>
    public override void OnActive()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        TextMsgInfo = NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
    }

	public override void Init()
	{
		dlg.quest_ClickCount_Minus = 0;
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
		if(dlg.quest_ClickCount_Minus < ClickNumber)
        {
			isComplete = false;
			string Text_msg = string.Format("{2} {0}/{1}", dlg.quest_ClickCount_Minus, ClickNumber, "- 버튼 클릭");
			dlg.set_mission_text(Text_msg);
            return true;
        }
		else
		{
			// Unlike the arrow-based missions, completion here has no guide arrow to remove; only
			// the text and the success effect change.
			isComplete = true;
			_StartTime = Time.realtimeSinceStartup;
			string Text_msg = string.Format("[00FF00]{2} {0}/{1}", dlg.quest_ClickCount_Minus, ClickNumber, "- 버튼 클릭");
			dlg.set_mission_text(Text_msg);
			dlg.Show_mission_success_eff();
			return false;
		}
    }

    public override bool IsNext()
    {
        if (isComplete && System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
		return	string.Format("Minus Button을 {0}번 클릭 하는 미션을 추가한다", ClickNumber);
    }
}
