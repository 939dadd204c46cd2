/*
 * Drives a guild-battle window with four tabs (league info, league table, best matches and battle
 * record) by binding its widgets, asking PVP_GuildBattleManager for each tab's data and filling
 * the views from the callbacks it passes in. BindUIControls must run before BindUIEvents and
 * OpenInitialize, because it fills dic_UITypeInfo, m_League_Info_UI and the three scroll grids
 * those methods use. Set_Category is the one path for switching tabs: it records eState, shows
 * only the chosen tab's root and toggle, then issues that tab's data request. The info tab shows
 * either a preparing panel or a join-battle panel depending on the battle state, and a
 * once-per-second Update refreshes their countdown labels while m_bIsTimeActive is set. Join,
 * cancel and general-selection actions send request packets, guarded by PVP_ButtonManager click
 * checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVP_GuildBattleDlg : UIForm
{
	// Function
	#region E_UI_PVP_...
	public enum E_UI_TYPE
	{
		/// <summary>
		/// E_NONE means no tab is shown; Open resets eState to it so the first Update_LeagueInfo
		/// call is not skipped by its "already on this tab" guard.
		/// </summary>
		E_NONE = 0,
		E_LEAGUE_INFO,
		E_LEAGUE_TABLE,
		E_BEST_MATCH,
		E_LEAGUE_RECORD,

		/// <summary>
		/// E_END is never added to dic_UITypeInfo, so Active_Category never iterates over it or
		/// over E_NONE.
		/// </summary>
		E_END,
	};
	/// <summary>
	/// Holds one entry per real tab (info, table, best match, record), created in BindUIControls;
	/// every lookup by key assumes those four entries exist.
	/// </summary>
	private Dictionary< E_UI_TYPE, UICategoryInfo > dic_UITypeInfo = new Dictionary< E_UI_TYPE, UICategoryInfo >();
	/// <summary>
	/// Rows per league-table page; Set_LeagueTable divides the server's total row count by this to
	/// compute the last page.
	/// </summary>
	public static int PVP_PAGE_LEAGUETABLE_NUM = 10;
	/// <summary>
	/// Widgets of one tab: the toggle and button bound to the same child object, the tab's title
	/// label, and the root panel shown only while that tab is active.
	/// </summary>
	private class UICategoryInfo
	{
		public UIToggle		Toggle_GuildBattle;
		public UIButton		Btn_GuildBattle;
		public UILabel		Label_Title;
		public Transform	Trans_Root;
	}
	/// <summary>
	/// Groups the info tab's two mutually exclusive panels under the shared "Progress" root.
	/// </summary>
	private class League_Info_UI
	{
		public Transform Trans_Root;
		public League_Info_Preparing_UI	Preparing_UI;
		public League_Info_JoinBattle_UI	JoinBattle_UI;

		/// <summary>
		/// True shows the join-battle panel and hides the preparing panel; false does the reverse,
		/// so exactly one of them is visible.
		/// </summary>
		public void Set_Active_UI( bool a_bIsBattleStart )
		{
			Preparing_UI.Trans_PreparingBattle.gameObject.SetActive( !a_bIsBattleStart );
			JoinBattle_UI.Trans_JoinBattle.gameObject.SetActive( a_bIsBattleStart );
		}
	}
	private class League_Info_Preparing_UI
	{	
		public Transform	Trans_PreparingBattle;
		public UIButton		Btn_Join;
		public UIButton		Btn_Join_Cancel;
		public UILabel		Label_Join;
		public UILabel		Label_Join_Cancel;
		public UILabel		Label_Title;
		public UILabel		Label_RemainTime;
		public UILabel		Label_BtnDescription;
	};
	/// <summary>
	/// Widgets of the join-battle panel, which has two modes: before the fight (enter, cancel,
	/// general selection, wait timer) and during it (in-progress panel, end timer, chat).
	/// </summary>
	private class League_Info_JoinBattle_UI
	{	
		public Transform	Trans_JoinBattle;
		public UIButtonEx	Btn_Enter;
		public Transform	Trans_Enter_Cancel;
		public UIButtonEx	Btn_Show_List;
		public UIButtonEx	Btn_Select_General;
		public UISprite		Sprite_General;
		public UISprite		Sprite_General_Skill;
		public UILabel		Label_General_Name;
		public UILabel		Label_General_Skill_Name;
		public UILabel		Label_Nation_Name;

		public Transform	Trans_InProgress;
		public UIButtonEx	Btn_Show_List_InProgress;
		public UIButtonEx	Btn_Chat;
		public UITextList	TextList_Chat;
		public Transform	Trans_EndTimer;
		public UILabel		Label_EndRemainTime;
		public UILabel		Label_NoBattle;

		public Transform	Trans_Timer;
		public UILabel		Label_RemainTime;

		/// <summary>
		/// True switches to the in-progress mode (in-progress panel and end timer on, pre-fight
		/// controls off); false switches back to the pre-fight controls.
		/// </summary>
		public void Set_Active_UI( bool a_bIsNowBattle )
		{
			Trans_InProgress.gameObject.SetActive( a_bIsNowBattle );
			Trans_EndTimer.gameObject.SetActive( a_bIsNowBattle );

			Btn_Enter.gameObject.SetActive( !a_bIsNowBattle );
			Trans_Enter_Cancel.gameObject.SetActive( !a_bIsNowBattle );
			Btn_Select_General.gameObject.SetActive( !a_bIsNowBattle );
			Trans_Timer.gameObject.SetActive( !a_bIsNowBattle );
		}

		/// <summary>
		/// Unlike Set_Active_UI, this sets every sub-part to the same value; Active_Category calls
		/// it with false so no join-battle widgets linger when tabs change.
		/// </summary>
		public void Set_Active_All_UI( bool a_bIsActive )
		{		
			Trans_InProgress.gameObject.SetActive( a_bIsActive );
			Trans_EndTimer.gameObject.SetActive( a_bIsActive );

			Btn_Enter.gameObject.SetActive( a_bIsActive );
			Trans_Enter_Cancel.gameObject.SetActive( a_bIsActive );
			Btn_Select_General.gameObject.SetActive( a_bIsActive );
			Trans_Timer.gameObject.SetActive( a_bIsActive );
		}

		/// <summary>
		/// Enter and the cancel group are exclusive: if the user already joined, only the cancel
		/// group shows; otherwise only Enter shows.
		/// </summary>
		public void Set_Active_JoinUser( bool a_bIsAlreadyExist )
		{
			Btn_Enter.gameObject.SetActive( !a_bIsAlreadyExist );
			Trans_Enter_Cancel.gameObject.SetActive( a_bIsAlreadyExist );
		}
	};
	#endregion

	#region 오브젝트 정의
	UIButton Btn_Close;
	/// <summary>
	/// Each toggle and its button are bound from the same child name, so one click both flips the
	/// toggle and fires the button callback bound in BindUIEvents.
	/// </summary>
	public override void BindUIControls()
	{
		dic_UITypeInfo.Add( E_UI_TYPE.E_LEAGUE_INFO,	new UICategoryInfo() );	
		dic_UITypeInfo.Add( E_UI_TYPE.E_LEAGUE_TABLE,	new UICategoryInfo() );
		dic_UITypeInfo.Add( E_UI_TYPE.E_BEST_MATCH,	new UICategoryInfo() );
		dic_UITypeInfo.Add( E_UI_TYPE.E_LEAGUE_RECORD,	new UICategoryInfo() );

		// The close button lives under the "Win" child; the no-data label is shared by all tabs
		// and is turned on or off by each data callback.
		Transform Trans_UI	= NkUtil.GetChildNoRecursive( this.UIObject.transform, "Win" );
		BindControl< UIButton >( Trans_UI, ref Btn_Close		, "CloseButton" );

		Trans_NoData		= NkUtil.GetChildNoRecursive( this.UIObject.transform, "Label_NoData" );			
		Trans_UI	= NkUtil.GetChildNoRecursive( this.UIObject.transform, "CheckBox" );
		BindControl< UIToggle >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle,	"Checkbox_BattleState" );
		BindControl< UIToggle >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Toggle_GuildBattle,	"Checkbox_BattleProgram" );
		BindControl< UIToggle >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Toggle_GuildBattle,		"Checkbox_BestMatches" );
		BindControl< UIToggle >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Toggle_GuildBattle,	"Checkbox_BattleRecords" );	
		BindControl< UIButton >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_INFO].Btn_GuildBattle,		"Checkbox_BattleState" );
		BindControl< UIButton >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Btn_GuildBattle,		"Checkbox_BattleProgram" );
		BindControl< UIButton >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Btn_GuildBattle,			"Checkbox_BestMatches" );
		BindControl< UIButton >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Btn_GuildBattle,		"Checkbox_BattleRecords" );

		// Each tab title label is looked up under its own toggle, so the toggles must be bound
		// first.
		Trans_UI = dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_INFO].Toggle_GuildBattle.transform;
		BindControl< UILabel >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_INFO].Label_Title,	"Label" );
		Trans_UI = dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Toggle_GuildBattle.transform;
		BindControl< UILabel >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Label_Title,	"Label" );
		Trans_UI = dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Toggle_GuildBattle.transform;
		BindControl< UILabel >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Label_Title,	"Label" );
		Trans_UI = dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Toggle_GuildBattle.transform;
		BindControl< UILabel >( Trans_UI, ref dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Label_Title,	"Label" );

		// Tap명.
		dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_INFO].Trans_Root		= NkUtil.GetChildNoRecursive( this.UIObject.transform, "Progress" );
		// The info tab uses the same "Progress" root that SetControl_LeagueJoinInfo later uses for
		// m_League_Info_UI.
		dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root		= NkUtil.GetChildNoRecursive( this.UIObject.transform, "BattleProgramDragPanel" );
		dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Trans_Root		= NkUtil.GetChildNoRecursive( this.UIObject.transform, "BestMatchesDragPanel" );
		dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root	= NkUtil.GetChildNoRecursive( this.UIObject.transform, "BattleRecordDragPanel" );

		// These three roots are switched on here; Active_Category later hides all but the selected
		// one when a tab is chosen.
		dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root.gameObject.SetActive(true);
		dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Trans_Root.gameObject.SetActive(true);
		dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root.gameObject.SetActive(true);

		// 순위표
		ScrollView_LeagueTable	= dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root.GetComponent<UIScrollViewEx>();
		// The row object found under the table grid gets its row component and is then
		// deactivated; OpenInitialize passes it to the grid's Init as the row object.
		Transform trans			= NkUtil.GetChildNoRecursive( dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_TABLE].Trans_Root, "Button_BattleProgram" );
		Grid_LeagueTable		= trans.GetComponent<ScrollGrid.CustomGrid>();
		Grid_Root_LeagueTable	= NkUtil.GetChildNoRecursive( trans, "BtnBattleProgram" ).gameObject;
		Grid_Root_LeagueTable.AddComponent<CGF_PVP_GuildBattleDlg_LeagueTable>();
		Grid_Root_LeagueTable.SetActive(false);

		// 진행 이력.
		ScrollView_History		= dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root.GetComponent<UIScrollViewEx>();
		// Same setup as the league table, for the battle-record tab with its history row
		// component.
		trans					= NkUtil.GetChildNoRecursive( dic_UITypeInfo[E_UI_TYPE.E_LEAGUE_RECORD].Trans_Root, "Button_BattleProgram" );
		Grid_History			= trans.GetComponent<ScrollGrid.CustomGrid>();
		Grid_Root_History		= NkUtil.GetChildNoRecursive( trans, "BtnBattleProgram" ).gameObject;
		Grid_Root_History.AddComponent<CGF_PVP_GuildBattleDlg_History>();
		Grid_Root_History.SetActive(false);	

		// 최고기록.
		ScrollView_BestMatch	= dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Trans_Root.GetComponent<UIScrollViewEx>();
		// Same setup again for the best-match tab, using its own child names.
		trans					= NkUtil.GetChildNoRecursive( dic_UITypeInfo[E_UI_TYPE.E_BEST_MATCH].Trans_Root, "Button_BestMatches" );
		Grid_BestMatch			= trans.GetComponent<ScrollGrid.CustomGrid>();
		Grid_Root_BestMatch		= NkUtil.GetChildNoRecursive( trans, "BtnBestMatches" ).gameObject;
		Grid_Root_BestMatch.AddComponent<CGF_PVP_GuildBattleDlg_BestMatch>();
		Grid_Root_BestMatch.SetActive(false);

		// Must run last here, because BindUIEvents binds events on the buttons this call stores in
		// m_League_Info_UI.
		SetControl_LeagueJoinInfo();
	}

	/// <summary>
	/// Builds the info tab's preparing and join-battle widget groups, binding every control by
	/// child name, and stores the result in m_League_Info_UI.
	/// </summary>
	private void SetControl_LeagueJoinInfo()
	{
		League_Info_UI UIControl	= new League_Info_UI();
		UIControl.Trans_Root		= NkUtil.GetChildNoRecursive( this.UIObject.transform, "Progress" );

		League_Info_Preparing_UI preparing_UI	= new League_Info_Preparing_UI();
		preparing_UI.Trans_PreparingBattle		= NkUtil.GetChildNoRecursive( UIControl.Trans_Root, "PreparingBattle" );
		
		BindControl< UIButton > ( preparing_UI.Trans_PreparingBattle, ref preparing_UI.Btn_Join, "Button_Enter" );	
		// Join and cancel buttons both hold a label child with the same name, so each label is
		// looked up under its own button.
		BindControl< UILabel >( preparing_UI.Btn_Join.transform, ref preparing_UI.Label_Join , "Button_OK_Label" );
		preparing_UI.Btn_Join.gameObject.SetActive(true);

		BindControl< UIButton > ( preparing_UI.Trans_PreparingBattle, ref preparing_UI.Btn_Join_Cancel, "Button_Cancel" );	
		BindControl< UILabel >( preparing_UI.Btn_Join_Cancel.transform, ref preparing_UI.Label_Join_Cancel , "Button_OK_Label" );
		
		BindControl< UILabel >( preparing_UI.Trans_PreparingBattle, ref preparing_UI.Label_Title, "Label_BattleTime" );
		BindControl< UILabel >( preparing_UI.Trans_PreparingBattle, ref preparing_UI.Label_RemainTime, "Label_RemainingTime" );
		BindControl< UILabel >( preparing_UI.Trans_PreparingBattle, ref preparing_UI.Label_BtnDescription, "Label_Description" );

		League_Info_JoinBattle_UI	JoinBattle_UI	= new League_Info_JoinBattle_UI();	
		JoinBattle_UI.Trans_JoinBattle		= NkUtil.GetChildNoRecursive( UIControl.Trans_Root, "JoinBattle" );
		JoinBattle_UI.Trans_Enter_Cancel	= NkUtil.GetChildNoRecursive( JoinBattle_UI.Trans_JoinBattle, "Button_Join" );
	
		BindControl< UIButtonEx > ( JoinBattle_UI.Trans_JoinBattle, ref JoinBattle_UI.Btn_Enter, "Button_Enter" );
		BindControl< UIButtonEx > ( JoinBattle_UI.Trans_JoinBattle, ref JoinBattle_UI.Btn_Show_List, "Button_List" );
		
		// The general portrait, nation label and wait timer are all bound under the
		// "GeneralSelected" child.
		Transform Trans_UI = NkUtil.GetChildNoRecursive( JoinBattle_UI.Trans_JoinBattle, "GeneralSelected" );
		BindControl< UIButtonEx > ( Trans_UI, ref JoinBattle_UI.Btn_Select_General, "GeneralSelected" );					
		BindControl< UISprite > ( Trans_UI, ref JoinBattle_UI.Sprite_General, "Sprite_Port" );
		BindControl< UILabel > ( Trans_UI, ref JoinBattle_UI.Label_Nation_Name, "Label_NationName" );
		JoinBattle_UI.Trans_Timer = NkUtil.GetChildNoRecursive( Trans_UI, "Timer" );
		BindControl< UILabel > ( JoinBattle_UI.Trans_Timer, ref JoinBattle_UI.Label_RemainTime, "Label_WaitingTime" );		

		Transform Trans_UI_General_Skill = NkUtil.GetChildNoRecursive( Trans_UI, "GeneralSkillInfo" );
		// The skill sprite and general name/skill labels are bound from the "GeneralSelected"
		// transform, the same parent as the portrait.
		BindControl< UISprite > ( Trans_UI, ref JoinBattle_UI.Sprite_General_Skill, "Sprite_Skill" );
		BindControl< UILabel > ( Trans_UI, ref JoinBattle_UI.Label_General_Name, "Label_UnitName" );
		BindControl< UILabel > ( Trans_UI, ref JoinBattle_UI.Label_General_Skill_Name, "Label_Text" );

		Transform Trans_UI_Chat = NkUtil.GetChildNoRecursive( JoinBattle_UI.Trans_JoinBattle, "Chat" );
		BindControl< UIButtonEx > ( Trans_UI_Chat, ref JoinBattle_UI.Btn_Chat, "Button_OpenChat" );
		BindControl< UITextList > ( Trans_UI_Chat, ref JoinBattle_UI.TextList_Chat, "DragPanel" );

		// The end timer sits inside the in-progress panel, so hiding the in-progress panel also
		// hides the end timer.
		JoinBattle_UI.Trans_InProgress		= NkUtil.GetChildNoRecursive( JoinBattle_UI.Trans_JoinBattle, "in_progress" );
		BindControl< UILabel > ( JoinBattle_UI.Trans_InProgress, ref JoinBattle_UI.Label_NoBattle	, "Label_NoData" );
		JoinBattle_UI.Trans_EndTimer		= NkUtil.GetChildNoRecursive( JoinBattle_UI.Trans_InProgress, "EndTimer" );
		BindControl< UILabel > ( JoinBattle_UI.Trans_EndTimer, ref JoinBattle_UI.Label_EndRemainTime	, "Label_EndingTime" );

		UIControl.Preparing_UI		= preparing_UI;
		UIControl.JoinBattle_UI		= JoinBattle_UI;

		m_League_Info_UI	= UIControl;	
	}
	#endregion

	#region OnClick 함수.
	/// <summary>
	/// Relies on BindUIControls having run: the dictionary buttons and m_League_Info_UI must
	/// already be set.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent( Btn_Close, new EventDelegate.Callback( OnClick_Close ) );
		BindEvent( dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_INFO].Btn_GuildBattle, new EventDelegate.Callback( OnClick_LeagueInfo ) );
		BindEvent( dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_TABLE].Btn_GuildBattle, new EventDelegate.Callback( OnClick_LeagueTable ) );
		BindEvent( dic_UITypeInfo[ E_UI_TYPE.E_BEST_MATCH].Btn_GuildBattle, new EventDelegate.Callback( OnClick_BestMatch ) );
		BindEvent( dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_RECORD].Btn_GuildBattle, new EventDelegate.Callback( OnClick_BattleRecord ) );

		BindEvent( m_League_Info_UI.Preparing_UI.Btn_Join, new EventDelegate.Callback( OnClick_GuildBattleJoin ) );
		BindEvent( m_League_Info_UI.Preparing_UI.Btn_Join_Cancel, new EventDelegate.Callback( OnClick_GuildBattleJoin_Cancel ) );

		BindEvent( m_League_Info_UI.JoinBattle_UI.Btn_Enter, new EventDelegate.Callback( OnClick_UserJoin ) );
		BindEvent( m_League_Info_UI.JoinBattle_UI.Btn_Show_List, new EventDelegate.Callback( OnClick_Show_UserList ) );
		BindEvent( m_League_Info_UI.JoinBattle_UI.Btn_Select_General, new EventDelegate.Callback( OnClick_SelctGeneral ) );
		BindEvent( m_League_Info_UI.JoinBattle_UI.Btn_Chat, new EventDelegate.Callback( OnClickChatOpen ) );
	}
	/// <summary>
	/// Gives all three grids the same empty list as their start data; only the league table gets a
	/// rear-limit callback, so only that list loads further pages when scrolled to its end.
	/// </summary>
	public override void OpenInitialize()
	{
		base.OpenInitialize();
		List< System.Object > list_data = new List< System.Object >();
		
		Grid_LeagueTable.Init( list_data, Grid_Root_LeagueTable );
		Grid_LeagueTable.SetLimitOverCallback( null,  new ScrollGrid.ScrollViewLimitOverChecker.RearOverCallback( OnNextPage_LeagueTable ) );
		Grid_History.Init( list_data, Grid_Root_History );
		Grid_BestMatch.Init( list_data, Grid_Root_BestMatch );
	}
	/// <summary>
	/// Turns on the manager's loading-spin flag while the window is open; Close and CloseProcess
	/// turn it off again.
	/// </summary>
	public override void Open()
	{
		base.Open();

		NrTSingleton<PVP_GuildBattleManager>.Instance.IsShowLoadingSpin = true;
		
		eState = E_UI_TYPE.E_NONE;
		Update_LeagueInfo();
	}
	public override void Close()
	{
		base.Close();
		NrTSingleton<PVP_GuildBattleManager>.Instance.IsShowLoadingSpin = false;
	}
	public override void CloseProcess() 
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.IsShowLoadingSpin = false;
	}

	#region 리스트보기 스크롤 관련
	/// <summary>
	/// Runs when the league-table grid is scrolled past its end. Cur_LeagueTable_Page is
	/// incremented before the request, so with Cur 1 and Last 3 this asks for page 2 and later page
	/// 3, then stops.
	/// </summary>
	void OnNextPage_LeagueTable()
	{
		NDebug.LogError("다음 페이지? cur : {0} last {1}", Cur_LeagueTable_Page, Last_LeagueTable_Page );
		if( Cur_LeagueTable_Page >= Last_LeagueTable_Page )
			 return;

		RequestPage( ++Cur_LeagueTable_Page );
	}

	/// <summary>
	/// Page results arrive in Set_LeagueTable, which appends them to the grid.
	/// </summary>
	void RequestPage( int page )
	{
		 NrTSingleton<PVP_GuildBattleManager>.Instance.get_LeagueTable_data( page, Set_LeagueTable );
	}
	#endregion
	#region 길드전 참가 및 취소 OnClick 함수.
	#region 대진표 참가.
	/// <summary>
	/// Sends the user's join (byCancel 0) or cancel (byCancel 1) together with the general stored
	/// in m_nSelectGeneral; returns false without sending while the join button's click check is
	/// still set.
	/// </summary>
	private bool _Send_GuildBattle_GeneralSelect( bool IsJoinUser )
	{
		if( NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick( (int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN ) == true )
		{
			return false;
		}

		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_USERJOIN_REQ data = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_USERJOIN_REQ();
		data.byCancel	= (byte)(IsJoinUser ? 0 : 1);
		data.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		data.i64UID		= NrTSingleton<CUser>.Instance.UID;
		data.i32SelectGeneral = m_nSelectGeneral;

		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_REQ, data );	
		return true;
	}

	/// <summary>
	/// Only officer rank or above may join or cancel the guild's entry; others get a system
	/// message, and the join button's click check is released so it can be pressed again.
	/// </summary>
	private	void _Send_GuildBattleJoin( bool a_bIsJoin )
	{		
		// 간부 랭크가 아니면.
		if( !NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer( NrTSingleton<CUser>.Instance.UID ) )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("PvP",126), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0 );
			NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck( (int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN );
			return;
		}

		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_JOIN_REQ data = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_JOIN_REQ();
		data.i64UID = NrTSingleton<CUser>.Instance.UID;
		data.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		data.byCancel = (byte)(a_bIsJoin ? 0 : 1);

		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_JOIN_REQ, data );
	}

	/// <summary>
	/// Sends the result request packet and also asks the manager for today's result data, which it
	/// passes to Open_PVPGuildBattle_ResultDlg.
	/// </summary>
	private void _Send_GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ()
	{
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ data = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ();
		data.i64GuildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ , data );		

		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_Today_Result_Data( Open_PVPGuildBattle_ResultDlg );
	}
	#endregion
	
	/// <summary>
	/// While the user has joined during the joining phase, closing asks for confirmation first;
	/// confirming goes through OnClick_SelectClose.
	/// </summary>
	private void OnClick_Close()
	{
		if( NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() == GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN && NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin == true )
		{
			string strContent = ValtaNix.NTextManager.Instance.GetText("PvP", 2);
			string strTitle = ValtaNix.NTextManager.Instance.GetText("PvP", 170);
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE1 , OnClick_SelectClose, null, strContent, strTitle, null );		
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// Closes, then sends the cancel form of the user-join request so leaving the window withdraws
	/// the user's entry.
	/// </summary>
	private void OnClick_SelectClose( string UserData )
	{
		Close();
		_Send_GuildBattle_GeneralSelect( false );	// 위임 장수 해제.
	}
	#region 카테고리 버튼 함수.
	/// <summary>
	/// The league-table and info tabs test their toggle's value to detect the current tab, while
	/// the best-match and record tabs test eState.
	/// </summary>
	private void OnClick_LeagueTable()
	{
		// 현재 화면인 경우, return;
		if( dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_TABLE ].Toggle_GuildBattle.value == true )
		{
			return;
		}

		Update_LeagueTable();
	}
	private void OnClick_LeagueInfo()
	{
		// 현재 화면인 경우, return;
		if( dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_INFO ].Toggle_GuildBattle.value == true )
		{
			return;
		}

		Update_LeagueInfo();
	}		
	private void OnClick_BestMatch()
	{
		// 현재 화면인 경우, return;
		if( this.eState == E_UI_TYPE.E_BEST_MATCH )
		{
			return;
		}

		Set_Category( E_UI_TYPE.E_BEST_MATCH );	
		dic_UITypeInfo[ E_UI_TYPE.E_BEST_MATCH ].Toggle_GuildBattle.value = true;
	}		
	/// <summary>
	/// The record tab does nothing until the manager reports its history data ready.
	/// </summary>
	private void OnClick_BattleRecord()
	{
		if( NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_History() == false )
		{
			return;
		}
		
		// 현재 화면인 경우, return;
		if( this.eState == E_UI_TYPE.E_LEAGUE_RECORD )
		{
			return;
		}

		Set_Category( E_UI_TYPE.E_LEAGUE_RECORD );	
		dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_RECORD ].Toggle_GuildBattle.value = true;
	}
	#endregion
	#region 길드전 참가 및 취소 함수.
	/// <summary>
	/// What the preparing panel's join button does depends on the battle state: during guild
	/// matching it sends the guild join request, after the end it requests the results; in all
	/// other states the click is ignored.
	/// </summary>
	private void OnClick_GuildBattleJoin()
	{
		if( NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick( (int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN ) == true )
		{
			return;
		}

		GameDef.E_PVP_GUILDBATTLE_STATE eBattleState	= NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State();
		switch( eBattleState )
		{
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHING:
			{
				_Send_GuildBattleJoin( true );
			}
			break;
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_END:
			{
				_Send_GS_PVP_GUILDBATTLE_RESULT_GUILD_INFO_GET_REQ();
			}
			break;
		}
	}

	/// <summary>
	/// Acts only in the joining phase. When Check_GeneralCount fails, the message is shown and the
	/// join request is still sent afterwards.
	/// </summary>
	private void OnClick_UserJoin()
	{
		if( NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() != GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN )
		{
			return;
		}

		if( Check_GeneralCount() == false )
		{
			GlobalFunc.SetSystemMessage( "장수가 부족합니다" , GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0 );
		}

		_Send_GuildBattle_GeneralSelect( true );
	}

	/// <summary>
	/// Counts, per unit grade from GradeType_1 up to but not including GradeType_3, how many of
	/// that grade's RTS generals have info in MyInfoManager. The count restarts for each grade and
	/// the method returns true as soon as one grade reaches 6; for example 4 in the first grade and
	/// 6 in the second gives true, and 5 and 5 gives false.
	/// </summary>
	private bool Check_GeneralCount()
	{
		for( int i = (int)GameDef.E_UnitGradeType.GradeType_1; i < (int)GameDef.E_UnitGradeType.GradeType_3; ++i )
		{
			int nCount = 0 ;
			List<int> GeneralList = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GeneralKindList( BaseTable.NrUnitInfoType.RTS, i );
			
			if( GeneralList != null )
			{
				foreach( var item in GeneralList )
				{
					// Generals with no info entry are skipped, so only generals found in
					// MyInfoManager count toward the six.
					Simulator.PVP_REINFORCEMENT_INFO	GeneralInfo = NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo( item );
					if( GeneralInfo == null )
					{
						// 정보가 없으면 패스.
						continue;
					}

					++nCount;
				}
			}

			if( nCount >= 6 )
			{
				return true;
			}
		}

		return false;
	}

	private void OnClick_UserJoin_Cancel()
	{
		
	}

	#region 참가자 명단 보기.
	private void OnClick_Show_UserList()
	{
		// Opens the participant list only if the form manager returns the form.
		PVP_GuildBattle_ParticipateDlg pParticipateDlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattle_ParticipateDlg>( "pvp_guildwar_participantlist", "UI Root (2D)", TsLoadRequest.LoadType.None );
		if( pParticipateDlg != null )
		{
			pParticipateDlg.Open();
		}
	}
	#endregion
	/// <summary>
	/// Guarded by the same click check as joining, then sends the guild join request with the
	/// cancel flag set.
	/// </summary>
	private void OnClick_GuildBattleJoin_Cancel()
	{
		if( NrTSingleton<PVP_ButtonManager>.Instance.Is_AlreadyClick( (int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN ) == true )
		{
			return;
		}
		
		_Send_GuildBattleJoin( false );
	}
	#endregion
	#region 장수 선택창 오픈.
	/// <summary>
	/// Opens the ranking start dialog in guild-battle mode for choosing a general.
	/// </summary>
	public void OnClick_SelctGeneral()
	{
		PVP_RankingStartDlg pRankingDlg = UIFormManager.Instance.GetUIForm< PVP_RankingStartDlg >( "pvp_rankingstart", "UI Root (2D)", TsLoadRequest.LoadType.None );
		pRankingDlg.Set_DlgType( PVP_RankingStartDlg.E_DlgType.E_GUILD_BATTLE );
		pRankingDlg.Open();
	}
	#endregion

	#region 채팅 보기.
	/// <summary>
	/// Switches the chat view to guild chat and renders it in full mode.
	/// </summary>
	private void OnClickChatOpen()
	{
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_GUILD;
		ChatManager.Instance.RenderChatList( ChatManager.eChatMode.CM_FULL, true );
	}
	#endregion
	#endregion
	#endregion

	// 내부 변수.
	UIScrollViewEx ScrollView_LeagueTable;	ScrollGrid.CustomGrid Grid_LeagueTable;		GameObject Grid_Root_LeagueTable;
	/// <summary>
	/// Each tab with a list has its scroll view, its grid, and the row object handed to the grid in
	/// OpenInitialize.
	/// </summary>
	UIScrollViewEx ScrollView_History;		ScrollGrid.CustomGrid Grid_History;			GameObject Grid_Root_History;
	UIScrollViewEx ScrollView_BestMatch;	ScrollGrid.CustomGrid Grid_BestMatch;		GameObject Grid_Root_BestMatch;

	public Transform Trans_NoData;	

	/// <summary>
	/// Pages start at 1; Last_LeagueTable_Page stays 0 until the first Set_LeagueTable, so
	/// OnNextPage_LeagueTable requests nothing before data arrives.
	/// </summary>
	private int		Cur_LeagueTable_Page	= 1;
	private int		Last_LeagueTable_Page	= 0;	
	/// <summary>
	/// Current tab, written only by Set_CategoryType paths via Set_Category and reset to E_NONE by
	/// Open.
	/// </summary>
	private E_UI_TYPE eState				= E_UI_TYPE.E_NONE;
	private League_Info_UI			m_League_Info_UI;

	private bool				m_bIsEnableSelectGeneral= false;
	private bool				m_bIsTimeActive			= false;
	private string				m_strTimeMsg			= string.Empty;
	/// <summary>
	/// General kind sent with the user-join request; 0 until Set_SelectGeneral_Info stores one.
	/// </summary>
	private int					m_nSelectGeneral		= 0;
	/// <summary>
	/// Tick of the last countdown refresh; Update refreshes once this is at least 1000 ticks old,
	/// and Set_LeagueInfo resets it.
	/// </summary>
	private long				m_tickCount				= 0;

	// UI Update.
	public void Update_UI()
	{
		// Unlike Update_LeagueInfo, this has no current-tab guard, so it re-selects and
		// re-requests the info tab even when it is already shown.
		if( !NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_LeagueInfo() )
		{
			return;
		}

		Set_Category( E_UI_TYPE.E_LEAGUE_INFO );
		dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_INFO ].Toggle_GuildBattle.value = true;	
	}
	public E_UI_TYPE Get_State()
	{
		return eState;
	}
	/// <summary>
	/// Needs the manager's league-table data to be ready and skips the switch when the table is
	/// already the current tab.
	/// </summary>
	public void Update_LeagueTable()
	{
		if( !NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_LeagueTable() )
		{
			return;
		}

		// 현재 화면인 경우, return;
		if( this.eState == E_UI_TYPE.E_LEAGUE_TABLE )
		{
			return;
		}

		Set_Category( E_UI_TYPE.E_LEAGUE_TABLE );
		dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_TABLE ].Toggle_GuildBattle.value = true;
	}

	/// <summary>
	/// Needs the manager's league-info data to be ready; the eState guard avoids re-requesting info
	/// data while that tab is current.
	/// </summary>
	public void Update_LeagueInfo()
	{
		if( !NrTSingleton<PVP_GuildBattleManager>.Instance.Is_Ready_LeagueInfo() )
		{
			return;
		}

		if( this.eState == E_UI_TYPE.E_LEAGUE_INFO )
		{
			return;
		}

		Set_Category( E_UI_TYPE.E_LEAGUE_INFO );
		dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_INFO ].Toggle_GuildBattle.value = true;
	}

	/// <summary>
	/// eState is set before Active_Category and the data request, so callbacks and the timer see
	/// the new tab; an E_NONE value only hides every tab.
	/// </summary>
	private void Set_Category( E_UI_TYPE type )
	{
		eState = type;
		Active_Category( type );

		switch( type )
		{
		case E_UI_TYPE.E_LEAGUE_INFO:
			{
				Action_LEAGUE_INFO();
			}
			break;

		case E_UI_TYPE.E_LEAGUE_TABLE:
			{
				Action_LEAGUE_TABLE();
			}
			break;

		case E_UI_TYPE.E_BEST_MATCH:
			{
				Action_BEST_MATCH();
			}
			break;

		case E_UI_TYPE.E_LEAGUE_RECORD:
			{
				Action_LEAGUE_RECORD();
			}
			break;
		}
	}

	#region 업데이트 시간 함수.
	/// <summary>
	/// Throttles the countdown refresh to once per 1000 ticks of PublicMethod.GetTick.
	/// </summary>
	public override void Update()
	{
		if( ( m_tickCount + 1000 ) > PublicMethod.GetTick() )
		{
			return;
		}

		m_tickCount = PublicMethod.GetTick();

		Update_LeagueInfo_Time();
	}	
	/// <summary>
	/// Refreshes the countdown only while a state has turned the timer on and the info tab is
	/// shown.
	/// </summary>
	private void Update_LeagueInfo_Time()
	{
		if( m_bIsTimeActive == false )
		{
			return;
		}

		if( eState != E_UI_TYPE.E_LEAGUE_INFO )
		{
			return;
		}

		// A battle time of 0 shows only a waiting text; that text also replaces m_strTimeMsg, so
		// it becomes the prefix of later countdown refreshes until State_RemainTime_Setting sets a
		// new one.
		if( NrTSingleton<PVP_GuildBattleManager>.Instance.Get_GuildBattleTime() == 0 )
		{
			m_strTimeMsg = "대기중...";
			m_League_Info_UI.Preparing_UI.Label_RemainTime.text = m_strTimeMsg;
			return;
		}

		string strMeg	= string.Empty;
		string strPreparingMsg = string.Empty;

		// The join-battle labels get the remaining time alone, while the preparing label gets the
		// prefix in m_strTimeMsg followed by the remaining time formatted with the false flag.
		strMeg			= string.Format( "{0}", NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime( true ) );
		strPreparingMsg	= string.Format( "{0} {1}", m_strTimeMsg, NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime( false ) );

		// 진행 중 및 길드전 첫화면.
		m_League_Info_UI.JoinBattle_UI.Label_RemainTime.text = strMeg;
		m_League_Info_UI.JoinBattle_UI.Label_EndRemainTime.text = strMeg;
		// 대기 중.
		m_League_Info_UI.Preparing_UI.Label_RemainTime.text = strPreparingMsg;
	}
	#endregion
	#region UI 액션 함수.
	private void Action_LEAGUE_INFO()
	{	
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data( Set_LeagueInfo );	
	}

	/// <summary>
	/// Clears the grid rows, resets to page 1 and clears the manager's data before asking for page
	/// 1, because Set_LeagueTable appends rows instead of replacing them.
	/// </summary>
	private void Action_LEAGUE_TABLE()
	{
		// 리스트가 갱신될 때마다 리스트 초기화.
		Grid_LeagueTable.RemoveRange( 0, Grid_LeagueTable._dataManager._TotalDataCount );
		Cur_LeagueTable_Page = 1;	
	
		NrTSingleton<PVP_GuildBattleManager>.Instance.clear();
		NrTSingleton<PVP_GuildBattleManager>.Instance.get_LeagueTable_data( Cur_LeagueTable_Page, Set_LeagueTable );
	}
	private void Action_BEST_MATCH()
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_BestMatch_Data( Set_BestMatch );
	}
	/// <summary>
	/// History results arrive in SetHistory.
	/// </summary>
	private void Action_LEAGUE_RECORD()
	{
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_History_Data( SetHistory );	
	}
	#endregion
	#region UI 활성화 함수.
	/// <summary>
	/// Of the four tabs, only the selected one keeps its root visible and its toggle on; all
	/// join-battle sub-parts are then hidden until Set_LeagueInfo_JoinBattle shows the ones that
	/// apply.
	/// </summary>
	private void Active_Category( E_UI_TYPE type )
	{
		foreach( var item in dic_UITypeInfo)
		{
			bool bIsState = ( item.Key == type ) ? true : false;

			item.Value.Trans_Root.gameObject.SetActive( bIsState );
			item.Value.Toggle_GuildBattle.value = bIsState;
		}

		m_League_Info_UI.JoinBattle_UI.Set_Active_All_UI( false );
	}
	#endregion
	#region 이력 보기.
	//=================================================================
	//	<<멤버 함수>>	
	//	길드 이력 정보 가져오기
	//=================================================================
	public void SetHistory( List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> a_List_HistoryInfo )
	{		
		// Shows the no-data label and empties the grid when the list has no entries; otherwise
		// replaces all history rows with the new list.
		Trans_NoData.gameObject.SetActive(false);
		
		if( 0 >= a_List_HistoryInfo.Count )
		{
			Trans_NoData.gameObject.SetActive(true);
			Grid_History.RemoveRange( 0, Grid_History._dataManager._TotalDataCount );
			return;
		}
		
		List<System.Object> list_data = new List<System.Object>();
		for( int Loop = 0; Loop < a_List_HistoryInfo.Count; ++Loop )
		{
			list_data.Add( a_List_HistoryInfo[Loop] );
		}
		
		// Removing every row first and then inserting at the new end (0) makes this a full replace
		// rather than an append.
		Grid_History.RemoveRange( 0, Grid_History._dataManager._TotalDataCount );
		Grid_History.InsertRange( Grid_History._dataManager._TotalDataCount, list_data );	
	}
	#endregion
	#region 최고기록 보기.
	public void Set_BestMatch(	List< PROTOCOL.COMMON.PVP_GUILDBATTLE_BESTMATCH_INFO> a_List_BestMatchInfo )
	{
		Trans_NoData.gameObject.SetActive(false);
	
		// With an empty list only the no-data label is turned on; rows already in the best-match
		// grid are left as they are.
		if( 0 >= a_List_BestMatchInfo.Count )
		{
			Trans_NoData.gameObject.SetActive(true);
			return;
		}

		List<System.Object> list_data = new List<System.Object>();

		for( int i = 0 ; i < a_List_BestMatchInfo.Count ; ++i )
		{		
			list_data.Add( a_List_BestMatchInfo[i] );
		}

		// A non-empty result replaces every best-match row, the same way SetHistory does.
		Grid_BestMatch.RemoveRange( 0, Grid_BestMatch._dataManager._TotalDataCount );
		Grid_BestMatch.InsertRange( Grid_BestMatch._dataManager._TotalDataCount, list_data );
	}
	#endregion
	#region 순위표 보기.
	public void Set_LeagueTable( int total_leaguetable_num, int page, List<PROTOCOL.COMMON.PVP_GUILDBATTLE_LEAGUETABLE_INFO> leaguetable_info )
	{
		// Integer division plus one: a total of 25 rows gives 25 / 10 + 1 = 3 pages, and a total
		// of 0 gives 1.
		Last_LeagueTable_Page = total_leaguetable_num / PVP_PAGE_LEAGUETABLE_NUM + 1;	

		// The no-data label follows only the page just received, so an empty later page also turns
		// it on.
		bool bIsEmpty = ( leaguetable_info.Count <= 0 ) ? true : false;
		Trans_NoData.gameObject.SetActive( bIsEmpty );
	
		List< System.Object > list_data = new List< System.Object>();
		for( int i = 0; i < leaguetable_info.Count; ++i )
		{
			list_data.Add( leaguetable_info[i] );
		}

		// Rows are appended after those already loaded, which is what lets OnNextPage_LeagueTable
		// grow the list page by page.
		Grid_LeagueTable.InsertRange( Grid_LeagueTable._dataManager._TotalDataCount, list_data );	
	}
	#endregion
	#region 길드전 정보 보기.
	/// 길드전 정보를 얻어옴.
	private void Set_LeagueInfo( byte e_GuildBattleState )
	{
		// 현재 Visible Check 길드전 요청 및 우편함에서 같이 진입하는 경우, 지연으로 인해
		// 닫혔어도 화면이 표시되는 현상 발생.
		if( !this.Visible )
			return;

		
		// Resetting m_tickCount delays the next countdown refresh by a full second after the
		// labels set below.
		Trans_NoData.gameObject.SetActive(false);
		m_tickCount			= PublicMethod.GetTick();
		string strTime		= NrTSingleton<PVP_GuildBattleManager>.Instance.Get_GuildBattle_Time_ToString();

		// Matching, matched and ended states always use the preparing panel; the joining and
		// battle-start states use the join-battle panel only when the user's guild has joined. Any
		// other state value leaves the panels unchanged.
		switch( ( GameDef.E_PVP_GUILDBATTLE_STATE )e_GuildBattleState )
		{
		// 길드전 요일 귀환
		case	GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHING:
		case	GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHED:
		case	GameDef.E_PVP_GUILDBATTLE_STATE.E_END:
			{			
				Set_LeagueInfo_Preparing( e_GuildBattleState, strTime );
			}
			break;
		// 징집 공고
		case	GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN:		
			{
				if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin == true )
				{
					Set_LeagueInfo_JoinBattle( e_GuildBattleState );
				}
				else
				{
					Set_LeagueInfo_Preparing( e_GuildBattleState, strTime );	
				}
			}		
			break;
		case	GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START:
			{
				if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsMyGuildJoin  == true )
				{
					Set_LeagueInfo_JoinBattle( e_GuildBattleState );
				}
				else
				{
					Set_LeagueInfo_Preparing( e_GuildBattleState, strTime );	
				}
			}
			break;
		}
	}
	#endregion
	#region 길드전 정보 보기(대기/참가 중).
	/// <summary>
	/// Shows the preparing panel, then per state sets the countdown prefix and timer flag, which of
	/// join, cancel and description are visible, and the title text; passing an empty text type
	/// stops the countdown.
	/// </summary>
	private void Set_LeagueInfo_Preparing( byte e_GuildBattleState, string a_strTime )
	{
		m_League_Info_UI.Set_Active_UI( false );
	
		switch( ( GameDef.E_PVP_GUILDBATTLE_STATE)e_GuildBattleState )
		{
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHING:
			{
				State_RemainTime_Setting( "PvP", 124, true );		// 길드전 잔여기간
				State_Active_Setting( false, false, true, false);	// 길드전 참여
				Set_Label_UI_Default( "PvP",	687, a_strTime );
			}
			break;

		case GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHED:
			{
				State_RemainTime_Setting( string.Empty, 0, false);
				State_Active_Setting( false, false, false, false );
			}
			break;
	 
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN:
			{
				State_RemainTime_Setting( "PvP", 124, true );		// 길드전 잔여기간 
				State_Active_Setting( false, false, false, false );	// 길드전 참여 
			}
			break;

		case GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START:
			{
				State_RemainTime_Setting( "PvP",	202, true);
				State_Active_Setting( false, false, false, false);
				Set_Label_UI_Default( "PvP", 201, null );
			}
			break;

		case GameDef.E_PVP_GUILDBATTLE_STATE.E_END:
			{
				// In the ended state the join button is relabeled and is the only button shown;
				// clicking it then requests results through OnClick_GuildBattleJoin.
				m_League_Info_UI.Preparing_UI.Label_Join.text = "결과 확인";

				State_RemainTime_Setting( "PvP", 176, true );
				State_Active_Setting( true, false, false, false );
				Set_Label_UI_Default( "PvP", 698, a_strTime );
			}
			break;

		default:
			{
				// Any state not listed above shows this title, hides both buttons and the
				// description, and stops the countdown.
				m_League_Info_UI.Preparing_UI.Label_Title.text = ValtaNix.NTextManager.Instance.GetText("interface", 1140 );		// 길드원 여러분은 아직 대진표에 이름이 뜨지 않았습니다.
				State_RemainTime_Setting( string.Empty, 0, false);
				State_Active_Setting( false, false, false, false );
			}
			break;
		}
	}
	#endregion
	#region 길드전 정보 보기(진행중).
	/// <summary>
	/// Shows the join-battle panel; during joining it fills the selected-general info and asks the
	/// manager to check whether the user already joined, and during battle start it picks which
	/// in-progress parts to show. The guild chat list is redrawn in both cases.
	/// </summary>
	private void Set_LeagueInfo_JoinBattle( byte e_GuildBattleState )
	{
		m_League_Info_UI.Set_Active_UI( true );
		switch( ( GameDef.E_PVP_GUILDBATTLE_STATE )e_GuildBattleState )
		{
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN:
			{
				State_RemainTime_Setting( "PvP", 124, true );	// 길드전 잔여기간
				Set_SelectGeneral_Info();

				NrTSingleton<PVP_GuildBattleManager>.Instance.Send_GS_PVP_GUILDBATTLE_CHECK_USERJOIN_REQ();
			}
			break;

		case GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START:
			{
				State_RemainTime_Setting( "PvP", 124, true );	// 길드전 잔여기간

				if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit == true )
				{
					// When the guild has exited, the no-battle label is shown and its text depends
					// on whether the guild won without a fight.
					m_League_Info_UI.JoinBattle_UI.Label_NoBattle.gameObject.SetActive( true );
					if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsFreeWin == true )
					{
						// 승리 길드는 전투를 잠시 쉽니다.
						m_League_Info_UI.JoinBattle_UI.Label_NoBattle.text = ValtaNix.NTextManager.Instance.GetText("PvP", 203);
					}
					else
					{
						// 현재 참여한 길드전이 없어요.
						m_League_Info_UI.JoinBattle_UI.Label_NoBattle.text = ValtaNix.NTextManager.Instance.GetText("PvP", 204);
					}
				}
				

				// In-progress mode is shown if the guild has exited, the user has joined, or the
				// guild is on the match table without the user joining; otherwise the parts hidden
				// by Active_Category stay hidden.
				if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsExit == true
					|| NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin == true )
				{
					m_League_Info_UI.JoinBattle_UI.Set_Active_UI( true );
				}

				
				if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsGuildMatched == true ) // 길드가 대전표에 있다면..
				{
					if( NrTSingleton<PVP_GuildBattleManager>.Instance.IsUserJoin == false )
					{
						m_League_Info_UI.JoinBattle_UI.Set_Active_UI( true );
					}
				}
			}
			break;
		}

		// 채팅 리스트 출력.
		List<ChatManager.tChatInfo> Chat_InfoList = ChatManager.Instance.GetChatList( ChatManager.eChatType.CT_GUILD );
		// The chat panel is refilled from the manager's current guild chat list every time this
		// panel is set up.
		DisplayChatList( Chat_InfoList );
	}

	/// <summary>
	/// Shows the cancel group when the user already exists among the joined users, and the enter
	/// button otherwise.
	/// </summary>
	public void Set_Active_Check_UserJoin( bool a_bIsExist )
	{
		m_League_Info_UI.JoinBattle_UI.Set_Active_JoinUser( a_bIsExist );
	}

	/// <summary>
	/// Passes straight to the join-battle panel's mode switch: true shows in-progress mode, false
	/// the pre-fight controls.
	/// </summary>
	public void Set_Active_Check_UI( bool a_bIsFailed )
	{
		m_League_Info_UI.JoinBattle_UI.Set_Active_UI( a_bIsFailed );
	}
	#endregion
	#region UI 세팅 함수(길드전 대기/진행 중).
	/// <summary>
	/// The fourth parameter is accepted but not used; only join, cancel and description visibility
	/// are set.
	/// </summary>
	private void State_Active_Setting( bool a_bIsJoinActive, bool a_bIsCancelActive, bool a_bIsDescriptionActive, bool a_bIsSelectGeneralActive )
	{
		Active_Join_GuildBattle_Btn( a_bIsJoinActive, a_bIsCancelActive );
	
		m_League_Info_UI.Preparing_UI.Label_BtnDescription.gameObject.SetActive( a_bIsDescriptionActive );
	}

	/// <summary>
	/// Stores the timer flag that Update_LeagueInfo_Time checks and resolves the prefix text; an
	/// empty or null text type gives an empty prefix instead of a text lookup.
	/// </summary>
	private void State_RemainTime_Setting( string a_strSubTextType, int a_nSubTextKey, bool a_bIsTimeActive )
	{
		m_bIsTimeActive			= a_bIsTimeActive;
		string strSubTextType	= string.Empty;

		if( !string.IsNullOrEmpty( a_strSubTextType ) )
		{
			strSubTextType = ValtaNix.NTextManager.Instance.GetText( a_strSubTextType, a_nSubTextKey );
		}

		Set_RemainTime_Label_UI( strSubTextType, m_bIsTimeActive );
	}

	private void Set_RemainTime_Label_UI( string a_strRemainTime, bool IsTimeActive )
	{	
		string Msg		= string.Empty;
		string LargeMsg	= string.Empty;

		m_strTimeMsg	= a_strRemainTime;
		// Stores the prefix in m_strTimeMsg so each later once-per-second refresh builds the same
		// label layout as this first write.
		Msg				= string.Format( "{0}", NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime( true ) );					// 옆은 남은 시간.
		LargeMsg		= string.Format( "{0} {1}", a_strRemainTime, NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime( false ) );	// 옆은 문구.

		// 진행 중 및 길드전 첫화면.
		m_League_Info_UI.JoinBattle_UI.Label_RemainTime.text = Msg;
		m_League_Info_UI.JoinBattle_UI.Label_EndRemainTime.text = Msg;
		// 대기 중.
		m_League_Info_UI.Preparing_UI.Label_RemainTime.text = LargeMsg;
	}
	#endregion
	#region UI 이동 함수.
	/// <summary>
	/// Releases the join button's click check first, so the button works again whether or not
	/// results arrive. An empty user list shows the no-data label instead of opening the result
	/// window.
	/// </summary>
	private void Open_PVPGuildBattle_ResultDlg(	PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_INFO[] a_ResultInfo
												,List<PROTOCOL.COMMON.PVP_GUILDBATTLE_RESULT_USER_INFO> a_listData )
	{
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck( (int)PVP_ButtonManager.PvP_BtnType.GUILDBATTLE_JOIN );
		Trans_NoData.gameObject.SetActive(false);

		if( a_listData.Count <= 0 )
		{
			Trans_NoData.gameObject.SetActive(true);
			return;
		}

		PVP_GuildBattle_ResultDlg pResultDlg = UIFormManager.Instance.GetUIForm< PVP_GuildBattle_ResultDlg >( "PVP_GuildWar_BattleResult", "UI Root (2D)", TsLoadRequest.LoadType.None );
		if( pResultDlg != null )
		{
			// The result window is opened before its data is set.
			pResultDlg.Open();
			pResultDlg.Set_Data( a_ResultInfo, a_listData );
		}
	}
	#endregion
	#region UI 설정 함수(대기).
	/// <summary>
	/// Join and cancel are shown independently, so both, one or neither can be visible.
	/// </summary>
	public void Active_Join_GuildBattle_Btn( bool isActive, bool isCancelActive )
	{
		m_League_Info_UI.Preparing_UI.Btn_Join.gameObject.SetActive( isActive );
		m_League_Info_UI.Preparing_UI.Btn_Join_Cancel.gameObject.SetActive( isCancelActive );
	}

	/// <summary>
	/// Loads the title text and replaces its "param" placeholder with a_strParam; the description
	/// label is always set to the same officer-only text.
	/// </summary>
	public void Set_Label_UI_Default( string a_strTextType, int a_strTextKey, string a_strParam )
	{
		string strText = ValtaNix.NTextManager.Instance.GetText( a_strTextType, a_strTextKey );
		string strResult = string.Empty;

		// ReplaceParam writes the result into strResult, which starts empty and is passed by
		// reference.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strResult, strText, "param", a_strParam );

		m_League_Info_UI.Preparing_UI.Label_Title.text = strResult;		// 대진표가 있음.
		m_League_Info_UI.Preparing_UI.Label_BtnDescription.text = ValtaNix.NTextManager.Instance.GetText("PvP", 126 );	// 길드 장교님만 집결 시간을 위임할 수 있습니다.
	}

	/// <summary>
	/// Chooses texts from two flags: not joined uses one title text and the officer-only
	/// description, joined uses another title text and a different description. The officer flag
	/// only picks the button text, and the same text goes on both join and cancel labels.
	/// </summary>
	public void Set_Label_UI( bool isJoin, bool isOverRanker )
	{
		string strJoinMsg	= string.Empty;
		string strTimeMsg	= NrTSingleton<PVP_GuildBattleManager>.Instance.Get_GuildBattle_Time_ToString();

		if( isJoin == false )
		{
			if( isOverRanker == true )
			{
				strJoinMsg = ValtaNix.NTextManager.Instance.GetText("Interface",1142); // 장수 선택.
			}
			else
			{
				strJoinMsg = ValtaNix.NTextManager.Instance.GetText("Interface",1144);		//징집 통고 를 받았습니다.
			}

			string strMsg		= ValtaNix.NTextManager.Instance.GetText("PvP", 687); // '고군분투 결승전이 시작됩니다.'
			string strMsgParam	= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMsgParam, strMsg, "param", strTimeMsg );
		
			m_League_Info_UI.Preparing_UI.Label_Title.text = strMsgParam;
			m_League_Info_UI.Preparing_UI.Label_BtnDescription.text = ValtaNix.NTextManager.Instance.GetText("PvP", 126);		
		}
		else
		{
			if( isOverRanker == true )
			{
				strJoinMsg = ValtaNix.NTextManager.Instance.GetText("Interface",1143);	// 출격 취소.
			}
			else
			{
				strJoinMsg = ValtaNix.NTextManager.Instance.GetText("Interface",1675);	// 병사 위임.
			}

			string strMsg		= ValtaNix.NTextManager.Instance.GetText("PvP", 688); // 집결시간 '#param#'
			string strMsgParam	= string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMsgParam, strMsg, "param", strTimeMsg );

			m_League_Info_UI.Preparing_UI.Label_Title.text = strMsgParam; // '징집 통고'			
			m_League_Info_UI.Preparing_UI.Label_BtnDescription.text = ValtaNix.NTextManager.Instance.GetText("PvP", 699);	// 병사 위임은, 길드전 시작 2분전까지만...
		}

		m_League_Info_UI.Preparing_UI.Label_Join.text = strJoinMsg;
		m_League_Info_UI.Preparing_UI.Label_Join_Cancel.text = strJoinMsg;
	}
	#endregion
	#region UI 장수 선택 세팅.
	// 선택된 장수가 없는 경우.
	public void Set_SelectGeneral_Info()
	{
		// A general kind of 0 means none has been chosen, so the fixed default kind is used before
		// filling the panel.
		int nGeneralKind = GlobalFunc.Get_PVP_SelectGeneralKind();

		if( nGeneralKind == 0 )
		{
			// 초기 관우 세팅.
			nGeneralKind = 1021; // 관우.
		}

		Set_SelectGeneral_Info( nGeneralKind );
	}

	// 장수 선택이 된 경우 선택 장수에 대한 정보 세팅.
	public void Set_SelectGeneral_Info( int a_nSelectGeneral )
	{
		// The kind is stored for the next user-join request. The unit's name, its first general
		// skill's name and icon, the nation name and the portrait are then looked up from the
		// tables.
		m_nSelectGeneral	= a_nSelectGeneral;

		if( this.eState == E_UI_TYPE.E_LEAGUE_INFO )
		{
			dic_UITypeInfo[ E_UI_TYPE.E_LEAGUE_INFO ].Toggle_GuildBattle.value = true;
		}
		
		// The skill is read from the unit's GeneralSkill1 and both skill and PvP unit data are
		// read for the SOLDIERWAR battle type.
		BaseTable.NrUnitInfo		unitInfo	= NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( a_nSelectGeneral, BaseTable.NrUnitInfoType.RTS );
		BaseTable.NrMagicInfo		magicInfo	= NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get( unitInfo.GeneralSkill1, GameDef.eBattleType.SOLDIERWAR );
		BaseTable.NrPvPMakeUnitInfo	PVPUnitInfo	= NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get( a_nSelectGeneral, GameDef.eBattleType.SOLDIERWAR );

		m_League_Info_UI.JoinBattle_UI.Label_General_Name.text			= unitInfo.Name;
		m_League_Info_UI.JoinBattle_UI.Label_General_Skill_Name.text	= ValtaNix.NTextManager.Instance.GetText( magicInfo.NAME_LANG_TYPE, magicInfo.NAME_LANG_IDX );
		m_League_Info_UI.JoinBattle_UI.Sprite_General_Skill.spriteName	= magicInfo.MAGIC_IMAGE;

		m_League_Info_UI.JoinBattle_UI.Label_Nation_Name.text			= ValtaNix.NTextManager.Instance.GetText( "PvP", PVPUnitInfo.text_nation );

		// The portrait atlas is loaded from a path built from the unit's pot_image; the sprite
		// changes only if both the object and its UIAtlas are found, otherwise the previous
		// portrait stays.
		string	ImagePath		= string.Format( "ArtResources/UI/QuestPortrait/{0}", PVPUnitInfo.pot_image );
		GameObject ImageObject	= TsLoaderManager.Instance.Load_Object( ImagePath );

		if( null != ImageObject )
		{
			UIAtlas Atlas	= ImageObject.GetComponent<UIAtlas>();

			if( null != Atlas )
			{
				m_League_Info_UI.JoinBattle_UI.Sprite_General.atlas			= Atlas;
				m_League_Info_UI.JoinBattle_UI.Sprite_General.spriteName	= PVPUnitInfo.pot_image;
			}
		}					
	}
	#endregion
	#region 채팅 출력.
	/// <summary>
	/// 채팅 목록을 출력한다.
	/// </summary>
	/// <param name="Chat_InfoList"></param>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_InfoList)
	{
		// Clears the chat text list and re-adds every entry in order through the single-entry
		// overload.
		m_League_Info_UI.JoinBattle_UI.TextList_Chat.Clear();
	
		for (int i = 0; i < Chat_InfoList.Count; i++)
		{
			DisplayChatList(Chat_InfoList[i]);
		}
	}

	/// <summary>
	/// 채팅 내용을 채팅창에 추가로 입력한다.
	/// </summary>
	/// <param name="Chat_Info"></param>
	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		// The scroll bar is bound from the "ScrollBar" child the first time it is missing, then
		// reset to the top before the line is added.
		if (m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar == null)
		{
			UIProgressBar Prog_Scroll = null;
			BindControl< UIProgressBar >( m_League_Info_UI.JoinBattle_UI.TextList_Chat.transform, ref Prog_Scroll, "ScrollBar" );
			m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar = Prog_Scroll;
		}

		m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar.enabled = true;
		m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar.value = 0f;

		string strName = string.Empty;
		string strMessage = string.Empty;
		string strTemp = string.Empty;

		// Entries with no user name add nothing, though the scroll bar has already been reset
		// above.
		if (Chat_Info.UserName == null) return;
		// The name is wrapped in brackets and both name and message are colored by the entry's
		// chat type before being joined with a space.
		strName = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
		strMessage = TKString.NEWString(Chat_Info.szMsg);

		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)(Chat_Info.iType), ref strName);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)(Chat_Info.iType), ref strMessage);

		strTemp = string.Format("{0} {1}", strName, strMessage);

		m_League_Info_UI.JoinBattle_UI.TextList_Chat.Add(strTemp);
		// Moving the scroll bar to 1 after each added line keeps the newest message in view.
		m_League_Info_UI.JoinBattle_UI.TextList_Chat.scrollBar.value = 1f;
	}
	#endregion
}
