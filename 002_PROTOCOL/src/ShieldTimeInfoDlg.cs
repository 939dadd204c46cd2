/*
 * Shows which protection is active: a running shield, a day-long beginner protection counted from
 * play time, or none. Three panels are bound once by name, and each refresh turns on the frame,
 * glow and time text of the active panel while covering the others, then writes both remaining
 * times. A refresh runs on open and afterwards only when more than a second has passed since the
 * last one. Closing also advances the tutorial arrow and closes ControlAttentionDlg, and the extra
 * button opens BuildSelectDlg with its "Protect" checkbox.
 */
using UnityEngine;

public class ShieldTimeInfoDlg : UIForm
{
	/// <summary>
	/// Holds the beginner-protection panel's controls; GuardTimeType2Data mirrors it for the shield
	/// panel, and NoGuardTimeData keeps only frame, cover and glow, with no time label.
	/// </summary>
	public class GuardTimeType1Data
	{
		public Transform trans;
		public UILabel lb_time;
		public UISprite spr_frame;
		public Transform trans_cover;
		public Transform trans_glow;
		public Transform trans_timeNum;
		public Transform tarns_timeText2;
	}

	public class GuardTimeType2Data
	{
		public Transform trans;
		public UILabel lb_time;
		public UISprite spr_frame;
		public Transform trans_cover;
		public Transform trans_glow;
		public Transform trans_timeNum;
		public Transform tarns_timeText2;
	}

	public class NoGuardTimeData
	{
		public Transform trans;
		public UISprite spr_frame;
		public Transform trans_cover;
		public Transform trans_glow;
	}

	UIButton m_btn_close;
	UIButton m_btn_ok;
	UIButton m_btn_shieldmore;

	/// <summary>
	/// Time.time of the last refresh; because it starts at 0, the first refresh runs once the game
	/// has been running for more than a second.
	/// </summary>
	float m_latest_update = 0.0f;

	GuardTimeType1Data m_GuardtimeType1;
	GuardTimeType2Data m_GuardtimeType2;
	NoGuardTimeData m_noGuardtime;

	public override void BindUIControls()
	{
		Transform trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(trans_win, ref m_btn_close, "CloseButton");
		BindControl(UIObject.transform, ref m_btn_ok, "Button_OK");
		BindControl(UIObject.transform, ref m_btn_shieldmore, "Button_SheildMore");

		m_GuardtimeType1 = new GuardTimeType1Data();
		m_GuardtimeType1.trans = NkUtil.GetChildNoRecursive(UIObject.transform, "OnlineShield");
		BindControl(m_GuardtimeType1.trans, ref m_GuardtimeType1.lb_time, "Label_OnlineShiedTimeNum");
		BindControl(m_GuardtimeType1.trans, ref m_GuardtimeType1.spr_frame, "Sprite_Frame");
		m_GuardtimeType1.trans_cover = NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Sprite_MiddleBgLCover");
		Transform glowContainer = NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Sprite_Defense");
		m_GuardtimeType1.trans_glow = NkUtil.GetChildNoRecursive(glowContainer, "Sprite_Glow");
		// Looked up by the same child name as lb_time, and used to hide or show the number itself.
		m_GuardtimeType1.trans_timeNum = NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Label_OnlineShiedTimeNum");
		m_GuardtimeType1.tarns_timeText2 = NkUtil.GetChildNoRecursive(m_GuardtimeType1.trans, "Label_OnlineShiedTimeText2");

		m_GuardtimeType2 = new GuardTimeType2Data();
		m_GuardtimeType2.trans = NkUtil.GetChildNoRecursive(UIObject.transform, "OtherShield");
		BindControl(m_GuardtimeType2.trans, ref m_GuardtimeType2.lb_time, "Label_OtherShieldTimeNum");
		BindControl(m_GuardtimeType2.trans, ref m_GuardtimeType2.spr_frame, "Sprite_Frame");
		m_GuardtimeType2.trans_cover = NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Sprite_MiddleBgLCover");
		Transform glowContainer2 = NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Sprite_Defense");
		m_GuardtimeType2.trans_glow = NkUtil.GetChildNoRecursive(glowContainer2, "Sprite_Glow");
		m_GuardtimeType2.trans_timeNum = NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Label_OtherShieldTimeNum");
		m_GuardtimeType2.tarns_timeText2 = NkUtil.GetChildNoRecursive(m_GuardtimeType2.trans, "Label_OtherShieldTimeText2");

		m_noGuardtime = new NoGuardTimeData();
		m_noGuardtime.trans = NkUtil.GetChildNoRecursive(UIObject.transform, "NoShield");
		BindControl(m_noGuardtime.trans, ref m_noGuardtime.spr_frame, "Sprite_Frame");
		m_noGuardtime.trans_cover = NkUtil.GetChildNoRecursive(m_noGuardtime.trans, "Sprite_MiddleBgLCover");
	}

	public override void BindUIEvents()
	{
		BindEvent(m_btn_close, OnClickClose);
		BindEvent(m_btn_ok, OnClickClose);
		BindEvent(m_btn_shieldmore, OnClickShieldMore);
	}

	void OnClickClose()
	{
		Close();
		// Close runs first, and the tutorial step fires only while its arrow is enabled.
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
		{
			NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial("CloseButton");
		}
        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
	}

	void OnClickShieldMore()
	{
		BuildSelectDlg dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != dlg)
		{
			dlg.SetChecbox("Protect");
		}
	}

	public override void Open()
	{
		base.Open();
		// Refreshes on open, but the one-second throttle still applies, so reopening within a
		// second of the last refresh keeps the previous display.
		Update();
	}

	void Update()
	{
		// Returns unless more than one second has passed since m_latest_update; e.g. with the last
		// refresh at 10.0, a call at 11.0 returns and one at 11.1 refreshes.
		if (m_latest_update + 1.0f >= Time.time)
			return;
		m_latest_update = Time.time;

		// The tick difference divided by 1000 is added below to today's minutes times 60, so play
		// time is counted in seconds.
		int loginPlayTime = (int)((PublicMethod.GetTick() - NrTSingleton<CUser>.Instance.LoginStartTick) / 1000L);
		long playTime = NrTSingleton<CUser>.Instance.DayPlayTimeMinute * 60 + loginPlayTime;
		// Remaining beginner time out of 86400 seconds (24 hours), clamped at 0; e.g. 600 minutes
		// today plus 1800 seconds this login gives 37800 played and 48600 left.
		long NewbiTime = System.Math.Max(86400L - playTime, 0L);
		// Shield time left, GuardTime minus PublicMethod.time(), clamped at 0 so an expired shield
		// reads zero.
		long shieldtime = System.Math.Max(NrTSingleton<CTerritory>.Instance.GuardTime - PublicMethod.time(), 0L);

		// A running shield takes priority, and beginner time is shown only when no shield remains;
		// with neither, the no-protection panel is lit.
		if (shieldtime > 0)
		{
			m_GuardtimeType1.spr_frame.gameObject.SetActive(false);
			m_GuardtimeType2.spr_frame.gameObject.SetActive(true);
			m_noGuardtime.spr_frame.gameObject.SetActive(false);
			m_GuardtimeType1.trans_cover.gameObject.SetActive(true);
			m_GuardtimeType2.trans_cover.gameObject.SetActive(false);
			m_noGuardtime.trans_cover.gameObject.SetActive(true);
			m_GuardtimeType1.trans_glow.gameObject.SetActive(false);
			m_GuardtimeType2.trans_glow.gameObject.SetActive(true);
			m_GuardtimeType1.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType1.tarns_timeText2.gameObject.SetActive(false);
			m_GuardtimeType2.trans_timeNum.gameObject.SetActive(true);
			m_GuardtimeType2.tarns_timeText2.gameObject.SetActive(true);
		}
		else if (NewbiTime > 0)
		{
			m_GuardtimeType1.spr_frame.gameObject.SetActive(true);
			m_GuardtimeType2.spr_frame.gameObject.SetActive(false);
			m_noGuardtime.spr_frame.gameObject.SetActive(false);
			m_GuardtimeType1.trans_cover.gameObject.SetActive(false);
			m_GuardtimeType2.trans_cover.gameObject.SetActive(true);
			m_noGuardtime.trans_cover.gameObject.SetActive(true);
			m_GuardtimeType1.trans_glow.gameObject.SetActive(true);
			m_GuardtimeType2.trans_glow.gameObject.SetActive(false);
			m_GuardtimeType1.trans_timeNum.gameObject.SetActive(true);
			m_GuardtimeType1.tarns_timeText2.gameObject.SetActive(true);
			m_GuardtimeType2.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType2.tarns_timeText2.gameObject.SetActive(false);
		}
		else
		{
			m_GuardtimeType1.spr_frame.gameObject.SetActive(false);
			m_GuardtimeType2.spr_frame.gameObject.SetActive(false);
			m_noGuardtime.spr_frame.gameObject.SetActive(true);
			m_GuardtimeType1.trans_cover.gameObject.SetActive(true);
			m_GuardtimeType2.trans_cover.gameObject.SetActive(true);
			m_noGuardtime.trans_cover.gameObject.SetActive(false);
			m_GuardtimeType1.trans_glow.gameObject.SetActive(false);
			m_GuardtimeType2.trans_glow.gameObject.SetActive(false);
			m_GuardtimeType1.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType1.tarns_timeText2.gameObject.SetActive(false);
			m_GuardtimeType2.trans_timeNum.gameObject.SetActive(false);
			m_GuardtimeType2.tarns_timeText2.gameObject.SetActive(false);
		}

		// Both labels are written on every refresh, even when their panel's number is hidden.
		m_GuardtimeType2.lb_time.text = PublicMethod.ConvertTimeShortString((int)shieldtime, true);
		m_GuardtimeType1.lb_time.text = PublicMethod.ConvertTimeShortString((int)NewbiTime, true);
	}
}
