/*
 * Runs the in-battle menu popup, which offers leaving the battle and on/off choices for effects
 * and music. BindUIControls finds the controls and presets each sound pair's toggle from
 * GameSetting. BindUIEvents attaches handlers to the fields bound there, so binding has to happen
 * first. Sound clicks change GameSetting at once; Open records a snapshot of the music and effect
 * values, and Close saves them and compares a fresh snapshot to decide whether to show a notice.
 * Leaving goes through a confirmation box, except in observe mode, and DeleDropoutBattle picks the
 * exit path from the room type, replay mode and player count.
 */
using UnityEngine;
using ValtaNix;
using static GameDef;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Teldetec.Framework.Stage;

public class PvPMenuPopUpDlg : UIForm
{
    private const string UI_NAME = "AttackMain_PVP_MenuPopup";

	#region 2018-01-19: 사운드 설정 UI추가

	/// <summary>
	/// ST_MAX counts the sound kinds and sizes m_tSoundSettingInfo, while ST_SFX and ST_SOUND serve
	/// as indices into it.
	/// </summary>
	enum eSoundType
	{
		ST_SFX,
		ST_SOUND,

		ST_MAX
	}

	/// <summary>
	/// Holds one on/off pair per sound kind, and the button and toggle in the same position are
	/// taken from the same child object.
	/// </summary>
	struct tSoundSettingInfo
	{
		public UIButton Button_ON;
		public UIButton Button_OFF;
		public UIToggle Toggle_ON;
		public UIToggle Toggle_OFF;
	}

	#endregion

	UIButtonEx Button_BattleEnd;
	UIButtonEx Button_Close;
	
	/// <summary>
	/// Holds the music-then-effect snapshot taken in Open, which Close compares against.
	/// </summary>
	string m_strSettingData;

	#region 2018-01-19: 사운드 설정 UI추가
	tSoundSettingInfo[] m_tSoundSettingInfo = new tSoundSettingInfo[(int)eSoundType.ST_MAX];
	#endregion

    public PvPMenuPopUpDlg()
    {
    }

    // ----------------------------------------------------------------------------------
    public override void BindUIControls()
    {
		Transform cachedTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_EndBattle");
		this.BindControl<UIButtonEx>(cachedTransform, ref Button_BattleEnd, "Button_EndBattle", 0);

		cachedTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		this.BindControl<UIButtonEx>(cachedTransform, ref Button_Close, "CloseButton", 0);

		Transform Money = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_ShowMeTheMoney");
		
		// The money button is hidden each time the controls are bound.
		Money.gameObject.SetActive(false);

		Transform SoundSetting = UIObject.transform.FindChild("SoundSetting");
		if (SoundSetting != null)
		{
			#region 2018-01-19: 사운드 설정 UI추가

			// The SFX and Sound children only decide whether binding happens; the checkboxes
			// themselves are looked up by name directly under SoundSetting.
			Transform tSound = SoundSetting.FindChild("SFX");
			if (tSound != null)
			{
				BindControl<UIButton>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_ON, "Checkbox_SFX_ON", 0);
				BindControl<UIButton>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_OFF, "Checkbox_SFX_OFF", 0);

				BindControl<UIToggle>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_ON, "Checkbox_SFX_ON", 0);
				BindControl<UIToggle>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_OFF, "Checkbox_SFX_OFF", 0);
				if (m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_ON != null
					&& m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_OFF != null)
				{
					// Only the side matching the current setting is marked startsActive, so the
					// pair opens showing the stored choice.
					if (NrTSingleton<GameSetting>.Instance.get_sfx() == true)
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_ON.startsActive = true;
					}
					else
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Toggle_OFF.startsActive = true;
					}
				}
			}

			tSound = SoundSetting.FindChild("Sound");
			if (tSound != null)
			{
				BindControl<UIButton>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_ON, "Checkbox_Sound_ON", 0);
				BindControl<UIButton>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_OFF, "Checkbox_Sound_OFF", 0);

				BindControl<UIToggle>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_ON, "Checkbox_Sound_ON", 0);
				BindControl<UIToggle>(SoundSetting, ref m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_OFF, "Checkbox_Sound_OFF", 0);
				if (m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_ON != null
					&& m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_OFF != null)
				{
					if (NrTSingleton<GameSetting>.Instance.get_music() == true)
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_ON.startsActive = true;
					}
					else
					{
						m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Toggle_OFF.startsActive = true;
					}
				}
			}
			#endregion
		}
    }

    // ----------------------------------------------------------------------------------
    public override void BindUIEvents()
    {
        BindEvent(Button_BattleEnd, new EventDelegate.Callback(OnClickBattleEnd));
		BindEvent(Button_Close, new EventDelegate.Callback(Close));

		#region 2018-01-19: 사운드 설정 UI추가

		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_ON, new EventDelegate.Callback(OnClickSound_SFX_ON));
		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SFX].Button_OFF, new EventDelegate.Callback(OnClickSound_SFX_OFF));
		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_ON, new EventDelegate.Callback(OnClickSound_SOUND_ON));
		BindEvent(m_tSoundSettingInfo[(int)eSoundType.ST_SOUND].Button_OFF, new EventDelegate.Callback(OnClickSound_SOUND_OFF));

		#endregion
    }

    // ----------------------------------------------------------------------------------
    public override void Init()
    {
    }

    // ----------------------------------------------------------------------------------
    public override void SetControl()
    {
    }

    // ----------------------------------------------------------------------------------
    public override void Open()
    {
        base.Open();

		// Bool ToString gives True or False, so music on with effects off is stored as TrueFalse.
		m_strSettingData = "";
		m_strSettingData += NrTSingleton<GameSetting>.Instance.get_music().ToString();
		m_strSettingData += NrTSingleton<GameSetting>.Instance.get_sfx().ToString();
    }
    public override void Close()
    {
        base.Close();
		// Settings are saved on every close, whether or not they changed.
		NrTSingleton<GameSetting>.Instance.save_music_sfx();

		// For example, opening at TrueFalse and switching effects on gives TrueTrue, so the notice
		// appears; switching effects on and back off gives TrueFalse again, so no notice appears.
		string strtemp = "";
		strtemp += NrTSingleton<GameSetting>.Instance.get_music().ToString();
		strtemp += NrTSingleton<GameSetting>.Instance.get_sfx().ToString();

		//만약 변경이 있을 경우만 UI변경을 알린다.
		if(strtemp != m_strSettingData)
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", 260), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE );
    }

    public override void Hide() { base.Hide(); }
    public override void Show() { base.Show(); }

    public void OnClickBattleEnd()
    {
		// Observers leave at once with no confirmation box, and this popup is not closed on this
		// path.
		if ( NrTSingleton<CUser>.Instance.IsObserveMode )
		{
			DeleDropoutBattle("");
			return;
		}

		// If the confirmation form is found, it is opened with 5, and DeleDropoutBattle runs only
		// when its button fires; if the form is missing, nothing leaves the battle, but the popup
		// still closes.
		SpecialMsgBoxDlg ui = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)", TsLoadRequest.LoadType.None);

		if (ui != null)
		{
			ui.Open(5);
			ui.Set_Delegate(new ButtnEventDelegate(DeleDropoutBattle), null);
		}

		Close();
    }

	void DeleDropoutBattle(string userdata)
	{
		// Settings are saved here as well, because this path can run without Close being called,
		// as in observe mode.
		NrTSingleton<GameSetting>.Instance.save_music_sfx();

		// PVE rooms report the campaign result and return, which skips the quest talk hide and the
		// release of the main PvP form below.
		if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.PVE)
		{
			NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(0);
			return;
		}
		else if (NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS)
		{
			// pvp든 pvc든 진입문이 다르므로 ... pvp는 스타팅지점의 2번
			GS_MOVE_SCENE_POS_NFY scenePosPacket = new GS_MOVE_SCENE_POS_NFY();
			scenePosPacket.ScenePos = 2;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, scenePosPacket);
			
			BattleRoomViewer.IsRTS = false;
			// battleRoom is cleared only after the replay check, and nothing later in this method
			// reads it.
			SimBattleStage.battleRoom = null;
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new PvPStage());
		}
		else
		{
			// A room with one user or a solo room only sets forceQuit; otherwise the server is
			// told that this user is dropping out of the room.
			if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay)
			{
				SimBattleStage.forceQuit = true;
			}
			else
			{
				GS_PVP_PLUNDER_DROPOUT_REQ packet = new GS_PVP_PLUNDER_DROPOUT_REQ();
				packet.i32RoomID = SimBattleStage.battleRoom.RoomID;
				SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, packet);
				
				NDebug.Log("GS_PVP_PLUNDER_DROPOUT_REQ");
			}
		}

		// This runs on every path except PVE: a quest talk hide action is created and initialised,
		// and then the main PvP form is closed and released.
		PvPAction_QuestTalkHide action = ScriptableObject.CreateInstance<PvPAction_QuestTalkHide>();
		action.Init();

        UIFormManager.Instance.CloseForReleaseUIForm<AttackMainPvPDlg>( string.Empty );
	}

    void OnClickSound_SFX_ON()
    {
        // The sound handlers change GameSetting immediately, and the values are persisted by
        // save_music_sfx in Close or on leaving the battle.
        NrTSingleton<GameSetting>.Instance.set_sfx(true);
    }
    void OnClickSound_SFX_OFF()
    {
        NrTSingleton<GameSetting>.Instance.set_sfx(false);
    }
    void OnClickSound_SOUND_ON()
    {
        NrTSingleton<GameSetting>.Instance.set_music(true);
    }
    void OnClickSound_SOUND_OFF()
    {
        NrTSingleton<GameSetting>.Instance.set_music(false);
    }
}
