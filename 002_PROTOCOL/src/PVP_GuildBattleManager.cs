/*
 * Client-side singleton that keeps guild battle state and runs request/reply exchanges with the
 * game server for the league table, league info, history, best matches and today's results. Each
 * query is a small state machine: a Get_ method stores a one-shot callback and sets a REQUESTING
 * state, whose action sends a packet and moves to WAITING; a Set_ method that receives the reply
 * data stores it and moves to RECEIVED, whose action hides the spinner, invokes the callback,
 * clears it and returns to E_NONE. Setting a state runs its action at once, so these transitions
 * chain synchronously within one call. The join and match flags, together with the times from
 * Set_State, decide whether OpenHelpMsgBox prompts the player to go to the battle.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using COMMON = PROTOCOL.COMMON;

public class PVP_GuildBattleManager : NrTSingleton<PVP_GuildBattleManager>
{
	/// <summary>
	/// Each state starts at E_NONE, the enum's zero value, which the Is_Ready_ methods report as
	/// idle.
	/// </summary>
	private PVP_GuildBattleManager.E_LEAGUETABLE_STATE eLeagueTable_State;
	private PVP_GuildBattleManager.E_LEAGUEINFO_STATE eLeagueInfo_State;
	private PVP_GuildBattleManager.E_HISTORY_STATE eHistory_State;
	private PVP_GuildBattleManager.E_BESTMATCH_STATE eBestMatch_State;

	/// <summary>
	/// Set_Today_Result_Data replaces this with the list passed in and then sorts and ranks it in
	/// place, so the caller's list object is changed as well.
	/// </summary>
	private List<COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> m_list_Result_UserInfo = new List<COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO>();
	/// <summary>
	/// Cache from page number to league table rows. get_LeagueTable_data answers from it without
	/// sending a request; only clear() and ClearAll empty it.
	/// </summary>
	private Dictionary<int, List<COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO>> dic_LeagueTable = new Dictionary<int, List<COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO>>();
	private List<COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> m_list_HistoryData = new List<COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO>();
	private List<COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO> m_list_BestMatchData = new List<COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO>();

	/// <summary>
	/// Page of the league table request in flight; reset to 0 after a reply or a failure.
	/// </summary>
	private int m_nLeagueTable_Requested_page;
	private int m_nLeagueTable_Total_Count;
	private int m_nHistory_Total_Count;

	private long m_nBaseTime;
	/// <summary>
	/// Absolute time on the same clock as PublicMethod.time(), since the remaining-time methods
	/// subtract the two.
	/// </summary>
	private long m_nGuildBattleTime;

	private bool m_bOpenUI;
	/// <summary>
	/// Raw byte from Set_State; Get_State casts it to GameDef.E_PVP_GUILDBATTLE_STATE, and the
	/// league info callback receives it uncast.
	/// </summary>
	private byte m_eGuildBattleState;

	/// <summary>
	/// One-shot callbacks: each is set to null after it is invoked, and the failure paths and
	/// ClearAll also null them.
	/// </summary>
	private on_received_pvp_leaguetable_delegate on_received_LeagueTable;
	private on_received_pvp_guildbattle_leagueinfo_deleagate on_received_LeagueInfo;
	private on_received_pvp_guildbattle_today_result on_received_Today_Result;
	private on_received_pvp_guildbattle_history on_received_History;
	private on_received_pvp_guildbattle_bestmatch on_received_BestMatch;


	private bool m_bIsMyGuildJoin;
	private bool m_bIsUserJoin;
	private bool m_bIsGuildMatched;
	private bool m_bIsFreeWin;
	private bool m_bIsExit;
	/// <summary>
	/// Controls the spinner for league info requests only; the other queries always show it.
	/// </summary>
	private bool m_bShowLoadingSpin = false;
	/// <summary>
	/// Set by DeleYes and reset only by ClearAll; while true, OpenHelpMsgBox will not open the
	/// prompt again.
	/// </summary>
	private bool m_bIsShowHelpMsg = false;
	private bool m_bIsGoGuildBattle = false;

	private PVP_GuildBattleManager()
	{
	}

	public bool IsOpenUI
	{
		get { return m_bOpenUI; }
		set { m_bOpenUI = value; }
	}

	public bool IsGoGuildBattle
	{
		get { return m_bIsGoGuildBattle; }
		set { m_bIsGoGuildBattle = value; }
	}

	public bool IsExit
	{
		get { return m_bIsExit; }
		set { m_bIsExit = value; }
	}

	public bool IsGuildMatched
	{
		get { return m_bIsGuildMatched; }
		set { m_bIsGuildMatched = value; }
	}


	public bool IsFreeWin
	{
		get { return m_bIsFreeWin; }
		set { m_bIsFreeWin = value; }
	}

	public bool IsUserJoin
	{
		get { return m_bIsUserJoin; }
		set { m_bIsUserJoin = value; }
	}

	public bool IsMyGuildJoin
	{
		get { return m_bIsMyGuildJoin; }
		set { m_bIsMyGuildJoin = value; }
	}

	public bool IsShowLoadingSpin
	{
		get { return m_bShowLoadingSpin; }
		set { m_bShowLoadingSpin = value; }
	}

	public bool IsShowHelpMsg
	{
		get { return m_bIsShowHelpMsg; }
		set { m_bIsShowHelpMsg = value; }
	}

	public bool Initialize()
	{
		return true;
	}

	public void clear()
	{
		dic_LeagueTable.Clear();
	}

	/// <summary>
	/// Resets flags, cached data and callbacks, but leaves the four request states, the times,
	/// IsOpenUI, IsShowLoadingSpin and IsGoGuildBattle as they are. A request still in WAITING
	/// keeps that state, and when its reply arrives it returns to E_NONE without notifying anyone,
	/// because its callback is now null.
	/// </summary>
	public void ClearAll()
	{
		m_bIsUserJoin = false;
		m_bIsGuildMatched = false;
		m_bIsFreeWin = false;
		m_bIsExit = false;
		m_bIsMyGuildJoin = false;
		m_bIsShowHelpMsg = false;
		m_list_Result_UserInfo.Clear();
		dic_LeagueTable.Clear();
		m_list_HistoryData.Clear();
		m_list_BestMatchData.Clear();

		on_received_LeagueTable = null;
		on_received_LeagueInfo = null;
		on_received_Today_Result = null;
		on_received_History = null;
		on_received_BestMatch = null;
	}

	#region //---- 업데이트 되는 시간 ------------------------------------------------------------------------------

	public GameDef.E_PVP_GUILDBATTLE_STATE Get_State()
	{
		return (GameDef.E_PVP_GUILDBATTLE_STATE)m_eGuildBattleState;
	}

	public long Get_BaseTime()
	{
		return m_nBaseTime;
	}

	public long Get_GuildBattleTime()
	{
		return m_nGuildBattleTime;
	}

	public string Get_GuildBattle_Time_ToString()
	{
		return PublicMethod.ConvertTimeDigitString(m_nGuildBattleTime);
	}

	public long Get_GuildBattleRemainTime()
	{
		// The long difference is cast to int, and it goes negative once the battle time has
		// passed.
		var remainTime = (int)(m_nGuildBattleTime - PublicMethod.time());
		return remainTime;
	}

	public string Get_RemainTime(bool isDigital)
	{
		var remainTime = (int)(m_nGuildBattleTime - PublicMethod.time());
		// Exactly zero still gets formatted. For example, battle time 1000 and now 940 pass 60 to
		// the formatter, and now 1001 returns an empty string.
		if (remainTime < 0)
		{
			return string.Empty;
		}
		return isDigital ? PublicMethod.ConvertTimeDigitString(remainTime) : PublicMethod.ConvertTimeShortString(remainTime, true);
	}

	public void Clear_Time()
	{
		m_nGuildBattleTime = 0;
	}

	#endregion //------------------------------------------------------------------------------

	#region //---- 연맹전 결과 데이터 처리 부분 ------------------------------------------------------------------------------

	// 로컬 함수
	private int Sort_GuildPoint(COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO info1, COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO info2)
	{
		// Orders rows by descending i32UpdateGuildLP: 30 against 20 returns -1, so 30 comes first.
		// List.Sort is not stable, so rows with equal points have no fixed order.
		if (info1.i32UpdateGuildLP > info2.i32UpdateGuildLP)
			return -1;
		else
			if (info1.i32UpdateGuildLP == info2.i32UpdateGuildLP)
				return 0;
			else
				return 1;
	}

	public void Clear_Result_Data()
	{
		m_list_Result_UserInfo.Clear();
	}


	#endregion	//------------------------------------------------------------------------------

	#region	//----  통신하는 부분  =================================

	/// <summary>
	/// Returns null, without opening anything, when any guard fails: the battle has not started,
	/// the prompt was already accepted, the guild is not matched, the user already joined, a battle
	/// room exists, the mode select, hunter or guild war dialog is visible, a tutorial is running,
	/// or the scene is EPIC, PVE or PVP. Otherwise it returns the SpecialPanel form, which may
	/// itself be null if it could not be obtained.
	/// </summary>
	public SpecialMsgBoxDlg OpenHelpMsgBox(string a_strEnemyGuildName)
	{
		if (Get_State() != GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START)
		{
			return null;
		}

		if (IsShowHelpMsg == true)
		{
			return null;
		}

		if (IsGuildMatched == false)
		{
			return null;
		}

		if (IsUserJoin == true)
		{
			return null;
		}

		if (SimBattleStage.battleRoom != null)
		{
			return null;
		}

		SelectModeDlg selectDlg = UIFormManager.Instance.FindUIForm<SelectModeDlg>("SelectMode_New");
		if (selectDlg != null)
		{
			if (selectDlg.Visible == true)
			{
				return null;
			}
		}

		HunterDlg hunterDlg = UIFormManager.Instance.FindUIForm<HunterDlg>(HunterDlg.PrefabName);
		if (hunterDlg != null)
		{
			if (hunterDlg.Visible == true)
			{
				return null;
			}
		}

		PVP_GuildBattleDlg f1Dlg = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>("PVP_GuildWar");
		if (f1Dlg != null)
		{
			if (f1Dlg.Visible == true)
			{
				return null;
			}
		}

		if (NrTSingleton<PVP_UITutorial_Manager>.Instance.IsTutorial() == true ||
			NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
		{
			return null;
		}

		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.EPIC ||
			Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVE ||
			Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP)
		{
			return null;
		}

		SpecialMsgBoxDlg specialMessageBox = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>("SpecialPanel", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (specialMessageBox != null)
		{
			specialMessageBox.Set_StrData(a_strEnemyGuildName);
			// Only the accept button gets a handler; declining just leaves IsShowHelpMsg false, so
			// a later call may prompt again.
			specialMessageBox.Set_Delegate(DeleYes, null);
			specialMessageBox.Open(6);
		}

		return specialMessageBox;
	}

	/// <summary>
	/// Accept handler for the prompt. In the GATE scene it opens the guild war dialog directly; in
	/// any other scene it tells the server the player is moving to GATE, reserves a PvPStage and
	/// requests reinforcement data. IsGoGuildBattle then records that the move was made for the
	/// guild battle.
	/// </summary>
	void DeleYes(string userdata)
	{
		IsShowHelpMsg = true;
		Teldetec.Framework.Stage.Scene.Type curScene = Teldetec.Framework.Stage.Scene.CurScene;
		if (curScene == Teldetec.Framework.Stage.Scene.Type.GATE)
		{
			PVP_GuildBattleDlg f1Dlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattleDlg>("PVP_GuildWar", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (f1Dlg != null)
			{
				// Popups are closed first so the guild war dialog is not left under them.
				UIFormManager.Instance.AllCloseTypeUI(UIForm.eUIType.UI_POPUP);
				f1Dlg.Open();
			}
		}
		else
		{
			IsGoGuildBattle = true;
			PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY info = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
			info.ScenePos = (int)Teldetec.Framework.Stage.Scene.Type.GATE;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, info);
			Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new PvPStage());

			NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();
		}
	}

	/// <summary>
    /// 연맹전값을 보내서 받아오는 함수
	/// </summary>
	public void Send_GuildBattle_IsJoin_MyGuild()
	{
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ, req);
	}


	/// <summary>
	/// 나의 연맹원이 선포 상태에 참여했는지 물어보는 함수
	/// </summary>
	public void Send_GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ()
	{
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ, req);
	}



	#region	//---- 2. 당일 결과 데이터 받기----
	public void Get_Today_Result_Data(on_received_pvp_guildbattle_today_result _on_received_Result)
	{
		on_received_Today_Result = _on_received_Result;
	}

	/// <summary>
	/// 연맹전 결과 받아온거 처리하는 함수
	/// </summary>
	public void Set_Today_Result_Data(COMMON.PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo, List<COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> a_data)
	{
		// An empty result shows a message and drops the callback, so a stale callback cannot fire
		// on a later reply. A null list would throw here.
		if (a_data.Count <= 0)
		{
			GlobalFunc.SetSystemMessage("결과가 없습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			on_received_Today_Result = null;
			return;
		}
		m_list_Result_UserInfo = a_data;
		m_list_Result_UserInfo.Sort(Sort_GuildPoint);
		// Ranks are zero-based, following the descending sort: points 50, 80, 20 become the order
		// 80, 50, 20 with ranks 0, 1, 2.
		for (int i = 0; i < m_list_Result_UserInfo.Count; ++i)
		{
			m_list_Result_UserInfo[i].i32GuildBattleRank = i;
		}

		if (on_received_Today_Result != null)
		{
			on_received_Today_Result(a_ResultInfo, m_list_Result_UserInfo);
			on_received_Today_Result = null;
		}
	}

	public void Set_GuildBattleTime(long time)
	{
		m_nGuildBattleTime = time;
	}

	#endregion	//----

	#region	//---- 3. 연맹전 표 다이얼로그 쪽 데이터 받기 ----

	/// <summary>
	/// The action for the new state runs immediately, so REQUESTING sends the packet and moves to
	/// WAITING before this call returns.
	/// </summary>
	private void Set_State_LeagueTable(E_LEAGUETABLE_STATE a_eState)
	{
		this.eLeagueTable_State = a_eState;
		State_LeagueTable();
	}

	public E_LEAGUETABLE_STATE Get_LeagueTable_State()
	{
		return eLeagueTable_State;
	}

	public bool Is_Ready_LeagueTable()
	{
		if (eLeagueTable_State == E_LEAGUETABLE_STATE.E_NONE)
			return true;
		else
			return false;
	}

	public void State_LeagueTable()
	{
		switch (this.eLeagueTable_State)
		{
			case E_LEAGUETABLE_STATE.E_REQUESTING_LEAGUETABLE:	Action_REQUESTING_LEAGUETABLE();				break;
			case E_LEAGUETABLE_STATE.E_WAITING_RECEIVE_LEAGUETABLE:	Action_WAITING_RECEIVE_LEAGUETABLE();			break;
			case E_LEAGUETABLE_STATE.E_RECEIVED_LEAGUETABLE: Action_RECEIVED_LEAGUETABLE();			break;
			case E_LEAGUETABLE_STATE.E_FAILED_LEAGUETABLE: Action_FAILED_LEAGUETABLE();			break;
		}
	}

	private void Action_REQUESTING_LEAGUETABLE()
	{
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ();
		req.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		req.page = m_nLeagueTable_Requested_page;
		// The page size comes from the dialog's constant, so the server's pages line up with what
		// the dialog displays.
		req.page_size = PVP_GuildBattleDlg.PVP_PAGE_LEAGUETABLE_NUM;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ, req);

		// WAITING is set before the spinner appears; set_LeagueTable_data only advances a request
		// that has reached this state.
		Set_State_LeagueTable(E_LEAGUETABLE_STATE.E_WAITING_RECEIVE_LEAGUETABLE);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	private void Action_WAITING_RECEIVE_LEAGUETABLE()
	{
	}

	private void Action_RECEIVED_LEAGUETABLE()
	{
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		if (on_received_LeagueTable != null)
		{
			// Reads the entry for the requested page, so the reply stored by set_LeagueTable_data
			// must be for that same page.
			on_received_LeagueTable(m_nLeagueTable_Total_Count, m_nLeagueTable_Requested_page, dic_LeagueTable[m_nLeagueTable_Requested_page]);
		}
        // The page and callback are reset before returning to E_NONE, so the next request starts
        // clean.
        m_nLeagueTable_Requested_page = 0;
        on_received_LeagueTable = null;
		Set_State_LeagueTable(E_LEAGUETABLE_STATE.E_NONE);
	}

	private void Action_FAILED_LEAGUETABLE()
	{
		if (eLeagueTable_State == E_LEAGUETABLE_STATE.E_NONE)
			return;

		// The failure path hides the spinner and discards the callback without calling it, so the
		// requester gets no notification.
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

        m_nLeagueTable_Requested_page = 0;
        on_received_LeagueTable = null;
		Set_State_LeagueTable(E_LEAGUETABLE_STATE.E_NONE);
	}

	/// <summary>
	/// Stores or overwrites the page and always updates the total count, even when no request is
	/// waiting. Only a WAITING request moves on to RECEIVED.
	/// </summary>
	public void set_LeagueTable_data(int _total_leaguetable_num, int page, List<COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> battle_record)
	{
		m_nLeagueTable_Total_Count = _total_leaguetable_num;
		if (dic_LeagueTable.ContainsKey(page))
		{
			dic_LeagueTable[page] = battle_record;
		}
		else
		{
			dic_LeagueTable.Add(page, battle_record);
		}

		if (this.eLeagueTable_State == E_LEAGUETABLE_STATE.E_WAITING_RECEIVE_LEAGUETABLE)
		{
			Set_State_LeagueTable(E_LEAGUETABLE_STATE.E_RECEIVED_LEAGUETABLE);
		}
	}

	public void Failed_LeagueTable_data()
	{
		Set_State_LeagueTable(E_LEAGUETABLE_STATE.E_FAILED_LEAGUETABLE);
	}

	/// <summary>
    /// 연맹전 기록 가져오기
	/// </summary>
	public void get_LeagueTable_data(int page, on_received_pvp_leaguetable_delegate _on_received_leaguetable)
	{
        // On a cache hit the callback runs synchronously and the state is not touched. Nothing
        // here checks Is_Ready_LeagueTable, so a call made while waiting replaces the page and
        // callback and sends another request.
        if (dic_LeagueTable.ContainsKey(page))
        {
            _on_received_leaguetable(m_nLeagueTable_Total_Count, page, dic_LeagueTable[page]);
            return;
        }

		m_nLeagueTable_Requested_page = page;
		on_received_LeagueTable = _on_received_leaguetable;
		Set_State_LeagueTable(E_LEAGUETABLE_STATE.E_REQUESTING_LEAGUETABLE);
	}

	#endregion	//----

	#region	//---- 4. 연맹전정보 받기----
	public bool Is_Ready_LeagueInfo()
	{
		if (eLeagueInfo_State == E_LEAGUEINFO_STATE.E_NONE)
			return true;
		else
			return false;
	}

	private void Set_State_LeagueInfo(E_LEAGUEINFO_STATE a_eState)
	{
		this.eLeagueInfo_State = a_eState;
		State_LeagueInfo();
	}

	public E_LEAGUEINFO_STATE Get_LeagueInfo_State()
	{
		return eLeagueInfo_State;
	}

	public void State_LeagueInfo()
	{
		switch (this.eLeagueInfo_State)
		{
			case E_LEAGUEINFO_STATE.E_REQUESTING_LEAGUEINFO:	Action_REQUESTING_LEAGUEINFO();		break;
			case E_LEAGUEINFO_STATE.E_WAITING_RECEIVE_LEAGUEINFO:	Action_WAITING_RECEIVE_LEAGUEINFO();	break;
			case E_LEAGUEINFO_STATE.E_RECEIVED_LEAGUEINFO: Action_RECEIVED_LEAGUEINFO();	break;
		}
	}

	private void Action_REQUESTING_LEAGUEINFO()
	{
		// This request carries no fields beyond its packet type.
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_REQ, req);

		Set_State_LeagueInfo(E_LEAGUEINFO_STATE.E_WAITING_RECEIVE_LEAGUEINFO);
		// The spinner is shown here only when IsShowLoadingSpin is true, and RECEIVED hides it
		// under the same condition.
		if (IsShowLoadingSpin == true)
		{
			GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		}
	}

	private void Action_WAITING_RECEIVE_LEAGUEINFO()
	{
	}

	private void Action_RECEIVED_LEAGUEINFO()
	{
		if (eLeagueInfo_State == E_LEAGUEINFO_STATE.E_NONE)
			return;

		if (IsShowLoadingSpin == true)
		{
			GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
		}

		if (on_received_LeagueInfo != null)
		{
			// The callback receives the state byte last stored by Set_State, so that call must
			// come before Set_LeagueInfo_Data for the callback to see current values.
			on_received_LeagueInfo(this.m_eGuildBattleState);
		}

		on_received_LeagueInfo = null;
		Set_State_LeagueInfo(E_LEAGUEINFO_STATE.E_NONE);
	}

	/// <summary>
	/// 연맹전정보는 추가 데이터 처리 없음 
	/// </summary>
	public void Get_LeagueInfo_Data(on_received_pvp_guildbattle_leagueinfo_deleagate _on_received_leaguefailed)
	{
		// The stored callback runs once on success and is dropped without being called on failure.
		this.on_received_LeagueInfo = _on_received_leaguefailed;
		Set_State_LeagueInfo(E_LEAGUEINFO_STATE.E_REQUESTING_LEAGUEINFO);
	}

	public void Set_LeagueInfo_Data()
	{
		// Moves straight to RECEIVED without checking for WAITING, unlike the other Set_ methods.
		// From E_NONE this runs the receive action with a null callback and returns to E_NONE.
		Set_State_LeagueInfo(E_LEAGUEINFO_STATE.E_RECEIVED_LEAGUEINFO);
	}

	public void Set_Failed_LeagueInfo_Data()
	{
		// The spinner is hidden here whatever IsShowLoadingSpin says.
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		on_received_LeagueInfo = null;
		Set_State_LeagueInfo(E_LEAGUEINFO_STATE.E_NONE);
	}

	#endregion	//----

	#region	//---- 5. 연맹전 기본 정보 받기 (본일정보)----

	public void Set_State(long a_nBaseTime, byte e_GuildBattleState, long a_nGuildBattleTime)
	{
		// These values feed Get_State, the remaining-time methods and the base time sent in best
		// match requests.
		this.m_nBaseTime = a_nBaseTime;
		this.m_eGuildBattleState = e_GuildBattleState;
		this.m_nGuildBattleTime = a_nGuildBattleTime;
	}

	#endregion	//----

	#region //---- 과거기록 받아오기 ----
	public bool Is_Ready_History()
	{
		if (eHistory_State == E_HISTORY_STATE.E_NONE)
			return true;
		else
			return false;
	}

	public void Get_History_Data(on_received_pvp_guildbattle_history _on_received_history)
	{
		on_received_History = _on_received_history;
		// As with the league table, nothing checks Is_Ready_History before the request starts.
		Set_State_History(E_HISTORY_STATE.E_REQUESTING_HISTORY);
	}

	private void Set_State_History(E_HISTORY_STATE a_eState)
	{
		this.eHistory_State = a_eState;
		State_History();
	}

	public E_HISTORY_STATE Get_History_State()
	{
		return eHistory_State;
	}

	public void State_History()
	{
		switch (this.eHistory_State)
		{
			case E_HISTORY_STATE.E_REQUESTING_HISTORY:	Action_REQUESTING_HISTORY();				break;
			case E_HISTORY_STATE.E_WAITING_RECEIVE_HISTORY:	Action_WAITING_RECEIVE_HISTORY();			break;
			case E_HISTORY_STATE.E_RECEIVED_HISTORY: Action_RECEIVED_HISTORY();			break;
		}
	}

	private void Action_REQUESTING_HISTORY()
	{
		long tempGuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// With no guild (an id of 0 or less) no packet is sent and the state returns to E_NONE.
		// The callback stays stored without being called until the next Get_History_Data replaces
		// it.
		if (tempGuildID <= 0)
		{
			GlobalFunc.SetSystemMessage("가입되어있는 동맹이 없습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			Set_State_History(E_HISTORY_STATE.E_NONE);
			return;
		}
		else
		{
			PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ();
			req.i64GuildID = tempGuildID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_LIST_GET_REQ, req);
			// Here the spinner is shown before WAITING is set; the order has no effect, because
			// the WAITING action does nothing.
			GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);

			Set_State_History(E_HISTORY_STATE.E_WAITING_RECEIVE_HISTORY);
		}
	}

	private void Action_WAITING_RECEIVE_HISTORY()
	{
	}

	private void Action_RECEIVED_HISTORY()
	{
		if (eHistory_State == E_HISTORY_STATE.E_NONE)
			return;

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		if (on_received_History != null)
		{
			on_received_History(m_list_HistoryData);
		}

		on_received_History = null;
		Set_State_History(E_HISTORY_STATE.E_NONE);
	}

	/// <summary>
	/// 길드 과거기록 가져와서 처리하기
	/// </summary>
	public void Set_History_Data(int a_nHistory_Total_Count, List<COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> info)
	{
		m_nHistory_Total_Count = a_nHistory_Total_Count;
		if (m_list_HistoryData.Count > 0)
		{
			// Clearing empties the previous list object itself, so a list handed to an earlier
			// history callback becomes empty too. The list passed in is then kept by reference.
			m_list_HistoryData.Clear();
		}
		m_list_HistoryData = info;
		// The newest rows come first: base times 200 and 100 end up ordered 200, 100.
		m_list_HistoryData.Sort(Sort_History_Data);

		if (eHistory_State == E_HISTORY_STATE.E_WAITING_RECEIVE_HISTORY)
		{
			Set_State_History(E_HISTORY_STATE.E_RECEIVED_HISTORY);
		}
	}

	/// <summary>
    /// 날짜순으로 정렬하는 함수
	/// </summary>
	private int Sort_History_Data(COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO info1, COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO info2)
	{
		// Descending comparison on i64BaseTime; equal times compare as 0, and their relative order
		// is not fixed.
		if (info1.i64BaseTime > info2.i64BaseTime)
			return -1;
		else
			if (info1.i64BaseTime == info2.i64BaseTime)
				return 0;
			else
				return 1;
	}

	#endregion //----

	#region //---- 우승길드 받아오기 ----
	public bool Is_Ready_BestMatch()
	{
		if (eBestMatch_State == E_BESTMATCH_STATE.E_NONE)
			return true;
		else
			return false;
	}

	public void Get_BestMatch_Data(on_received_pvp_guildbattle_bestmatch _on_received_BestMatch)
	{
		on_received_BestMatch = _on_received_BestMatch;
		Set_State_BestMatch(E_BESTMATCH_STATE.E_REQUESTING_BESTMATCH);
	}

	private void Set_State_BestMatch(E_BESTMATCH_STATE a_eState)
	{
		this.eBestMatch_State = a_eState;
		State_BestMatch();
	}

	public E_BESTMATCH_STATE Get_BestMatch_State()
	{
		return eBestMatch_State;
	}

	public void State_BestMatch()
	{
		switch (this.eBestMatch_State)
		{
			case E_BESTMATCH_STATE.E_REQUESTING_BESTMATCH:	Action_REQUESTING_BESTMATCH();			break;
			case E_BESTMATCH_STATE.E_WAITING_RECEIVE_BESTMATCH:	Action_WAITING_RECEIVE_BESTMATCH();		break;
			case E_BESTMATCH_STATE.E_RECEIVED_BESTMATCH: Action_RECEIVED_BESTMATCH();		break;
		}
	}

	private void Action_REQUESTING_BESTMATCH()
	{
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ();
		// Keyed by the base time from Set_State, so the field still holds 0 if Set_State has not
		// been called yet.
		req.i64BaseTime = Get_BaseTime();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_BESTMATCH_LIST_GET_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		Set_State_BestMatch(E_BESTMATCH_STATE.E_WAITING_RECEIVE_BESTMATCH);
	}

	private void Action_WAITING_RECEIVE_BESTMATCH()
	{
	}

	private void Action_RECEIVED_BESTMATCH()
	{
		if (eBestMatch_State == E_BESTMATCH_STATE.E_NONE)
			return;

		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);

		if (on_received_BestMatch != null)
		{
			on_received_BestMatch(m_list_BestMatchData);
		}

		on_received_BestMatch = null;
		Set_State_BestMatch(E_BESTMATCH_STATE.E_NONE);
	}

	/// <summary>
	/// 길드 우승기록 갖고와서 처리하기
	/// </summary>
	public void Set_BestMatch_Data(List<COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO> info)
	{
		if (m_list_BestMatchData.Count > 0)
		{
			// As with history, the previous list object is emptied before being replaced by
			// reference; these rows are stored unsorted.
			m_list_BestMatchData.Clear();
		}
		m_list_BestMatchData = info;

		if (eBestMatch_State == E_BESTMATCH_STATE.E_WAITING_RECEIVE_BESTMATCH)
		{
			Set_State_BestMatch(E_BESTMATCH_STATE.E_RECEIVED_BESTMATCH);
		}
	}
	#endregion //----

	#endregion	//-----------------------

	/// <summary>
	/// E_NONE is zero and means idle for every request; only the league table has a FAILED state,
	/// and every state returns to E_NONE when it finishes.
	/// </summary>
	public enum E_LEAGUETABLE_STATE
	{
		E_NONE = 0,
		E_REQUESTING_LEAGUETABLE,
		E_WAITING_RECEIVE_LEAGUETABLE,
		E_RECEIVED_LEAGUETABLE,
		E_FAILED_LEAGUETABLE,
	};

	public enum E_LEAGUEINFO_STATE
	{
		E_NONE = 0,
		E_REQUESTING_LEAGUEINFO,
		E_WAITING_RECEIVE_LEAGUEINFO,
		E_RECEIVED_LEAGUEINFO,
	};

	public enum E_HISTORY_STATE
	{
		E_NONE = 0,
		E_REQUESTING_HISTORY,
		E_WAITING_RECEIVE_HISTORY,
		E_RECEIVED_HISTORY,
	};

	public enum E_BESTMATCH_STATE
	{
		E_NONE = 0,
		E_REQUESTING_BESTMATCH,
		E_WAITING_RECEIVE_BESTMATCH,
		E_RECEIVED_BESTMATCH,
	};
}
