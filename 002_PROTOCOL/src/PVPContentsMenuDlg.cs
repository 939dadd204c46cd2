/*
 * Builds a scrollable menu with one row per PvP contents table entry, lets the player join guild
 * battle or siege guild battle from each row's button, and keeps each row's status text current.
 * BindUIControls clones a template row for each entry in ascending key order, collects each row's
 * time and condition labels into m_UpdateInfoList, then destroys the template. Open, and after it
 * Update every five real-time seconds, call UpdateTick. UpdateTick asks the guild battle manager
 * for league data, which it delivers to Set_LeagueInfo for row 0, and reads siege status into row
 * 1. Join clicks are routed on the contents kind stored in the clicked button's data.
 */
using System;
using System.Collections.Generic;

using ValtaNix;
using UnityEngine;

public class PVPContentsMenuDlg : UIForm
{
	/// <summary>
	/// Name of the template child that is cloned once per table entry; it is also the prefix of
	/// each clone's name.
	/// </summary>
	const string CONTENTS_PREFABNAME = "PvpContentsMenu";
	/// <summary>
	/// Seconds of real time that must pass between status refresh checks in Update.
	/// </summary>
	const float UPDATE_TICK = 5.0f;

	/// <summary>
	/// Holds the two status labels of one menu row; its position in m_UpdateInfoList matches the
	/// row's position in table order.
	/// </summary>
	public struct tUpdateInfo
	{
		public UILabel Label_Time;
		public UILabel Label_Condition;
	}

	UIScrollView m_ScrollView;
	UIGrid m_Grid;

	/// <summary>
	/// Filled in BindUIControls in table key order; Set_LeagueInfo reads index 0 and
	/// SiegeGuildBattleUpdate reads index 1.
	/// </summary>
	List< tUpdateInfo > m_UpdateInfoList = new List< tUpdateInfo >();
	float m_fUpdateTick;
	/// <summary>
	/// Update starts a new refresh only while this is false, and Set_LeagueInfo clears it, so a
	/// league request is reissued only after the previous callback has run.
	/// </summary>
	bool m_bUpdate = false;

	public override void BindUIControls()
	{
		base.BindUIControls();

		Transform DragPanel = UIObject.transform.FindChild( "DragPanel" );
		m_ScrollView = DragPanel.GetComponent< UIScrollView >();

		Transform MenuGrid = DragPanel.FindChild( "MenuGrid" );
		m_Grid = MenuGrid.GetComponent< UIGrid >();

		Transform BasePrefab = MenuGrid.FindChild( CONTENTS_PREFABNAME );
		// SortedDictionary enumerates its values in ascending key order, so the rows and
		// m_UpdateInfoList entries follow the table's key order.
		SortedDictionary< int, BaseTable.NrPvpContentsInfo > LPVPContentsInfo = NrTSingleton<BaseTable.TablePvpContents>.Instance.GetInfoList();
		foreach( var PVPContentsInfo in LPVPContentsInfo.Values)
		{
			GameObject NewObject = GameObject.Instantiate( BasePrefab.gameObject ) as GameObject;
			// Parenting to the template's parent puts each clone in the grid, and the scale and
			// position are reset so the grid layout alone decides placement.
			NewObject.transform.parent = BasePrefab.parent;
			NewObject.transform.localScale = Vector3.one;
			NewObject.transform.localPosition = Vector3.zero;
			NewObject.name = string.Format("{0}_{1}", CONTENTS_PREFABNAME, PVPContentsInfo.m_iSort);

			Transform Category = NewObject.transform.FindChild( "Category" );
			// The mode turns on at most one of the two category sprites; a mode that is neither
			// siege nor RTS leaves both hidden.
			Category.FindChild("Sprite_Castle").gameObject.SetActive(PVPContentsInfo.m_iMode == (int)BaseTable.NrPvpContentsInfo.eContentsType.CT_SIEGE );
			Category.FindChild("Sprite_PVP").gameObject.SetActive(PVPContentsInfo.m_iMode == (int)BaseTable.NrPvpContentsInfo.eContentsType.CT_RTS );
		
			UILabel Label_ContentsTitle = NewObject.transform.FindChild("Label_ContentsTitle").GetComponent<UILabel>();
			Label_ContentsTitle.text = NTextManager.Instance.GetText(PVPContentsInfo.m_strTitleType, PVPContentsInfo.m_strTitleIdx);

			UISprite Sprite_Contents = NewObject.transform.FindChild("Sprite_ContentsFrame").FindChild("Sprite_Contents").GetComponent<UISprite>();
			Sprite_Contents.spriteName = PVPContentsInfo.m_strImageName;
			
			UILabel ContentsInfo = NewObject.transform.FindChild("Label_Contents").GetComponent<UILabel>();
			ContentsInfo.text = NTextManager.Instance.GetText(PVPContentsInfo.m_strExplainType, PVPContentsInfo.m_strExplainIdx);;

			// 상태
			Transform Condition = NewObject.transform.FindChild( "Condition" );

			tUpdateInfo UpdateInfo = new tUpdateInfo();
			UpdateInfo.Label_Time = Condition.FindChild("Label_TimeNum").GetComponent<UILabel>();
			UpdateInfo.Label_Condition = Condition.FindChild("Label_ContentsCondition").GetComponent<UILabel>();

			m_UpdateInfoList.Add( UpdateInfo );

			// 참여 버튼.
			UIButtonEx Btn_Join = NewObject.transform.FindChild("Button_Join").GetComponent<UIButtonEx>();
			BindEvent( Btn_Join, new EventDelegate.Callback( OnClickJoin ) );
			// The button carries the contents kind, which OnClickJoin reads back through
			// UIButtonEx.current to pick a handler.
			Btn_Join.data = PVPContentsInfo.m_iKind;
		}
		// Removing the template at once leaves only the real rows under the grid before it is
		// repositioned on open.
		GameObject.DestroyImmediate( BasePrefab.gameObject );

		Transform window = UIObject.transform.FindChild("Win");
		UIButton close = window.FindChild("Button_Close").GetComponent<UIButton>();
		BindEvent(close, new EventDelegate.Callback(Close));
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();
		// Each opening scrolls back to the start and lays out the grid again.
		m_ScrollView.ResetPosition();
		m_Grid.Reposition();
	}

	public override void Open()
	{
		base.Open();

		// Refreshes right away on open, and the timer restarts from now.
		this.UpdateTick();
		m_bUpdate = true;
		m_fUpdateTick = Time.realtimeSinceStartup;
	}

	public override void Update()
	{
		base.Update();
		// While the form is hidden, neither the timer nor the refresh runs.
		if( false == this.Visible )
		{
			return;
		}

		// Example: last tick at 12.0 and now 17.2 gives 5.2, which is at least 5, so the timer
		// resets to 17.2; a refresh happens only if the flag was cleared by the last league
		// callback.
		if( Time.realtimeSinceStartup - m_fUpdateTick >= UPDATE_TICK )
		{
			m_fUpdateTick = Time.realtimeSinceStartup;
			if( false == m_bUpdate )
			{
				m_bUpdate = true;
				this.UpdateTick();
			}
		}
	}

	void UpdateTick()
	{
		// League state arrives asynchronously through the Set_LeagueInfo callback, while siege
		// status is read directly.
		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data( Set_LeagueInfo );
		SiegeGuildBattleUpdate();
	}
	
	public void Set_LeagueInfo(byte e_GuildBattleState)
	{
		// With no rows built there is no label to fill.
		if( 0 >= m_UpdateInfoList.Count )
		{
			return;
		}

		// Row 0 holds the first table entry by key order.
		tUpdateInfo UpdateInfo = m_UpdateInfoList[0];

		UpdateInfo.Label_Time.text = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime(true);
		int nStringKind = 0;
		// A state not listed here leaves nStringKind at 0 for the text lookup.
		switch( (GameDef.E_PVP_GUILDBATTLE_STATE)e_GuildBattleState )
		{
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_NOW_JOIN			: nStringKind = 184; break; // “지원 하기” 
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHING			: nStringKind = 186; break; // “매칭 중” 
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_GUILD_MATCHED			: nStringKind = 187; break; // “매칭 중” 
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START					: nStringKind = 188; break; // “리그전 중” 
		case GameDef.E_PVP_GUILDBATTLE_STATE.E_END			: nStringKind = 189; break; // “리그 결과”
		}

		UpdateInfo.Label_Condition.text = NTextManager.Instance.GetText( "PVP", nStringKind );

		// Clearing the flag lets Update issue the next league request on its following tick.
		m_bUpdate = false;
	}

	void SiegeGuildBattleUpdate()
	{
		// At least two rows are needed; with one row or none, the siege status is not shown.
		if( 1 >= m_UpdateInfoList.Count )
		{
			return;
		}

		tUpdateInfo UpdateInfo = m_UpdateInfoList[1];
		
		UpdateInfo.Label_Time.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetRemainTime();
		UpdateInfo.Label_Condition.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetStateName();
	}

	public void OnClickJoin()
	{
		// data was set to the entry's m_iKind in BindUIControls; a kind not listed below does
		// nothing.
		int nJoinKind = (int)UIButtonEx.current.data;

		switch( (BaseTable.NrPvpContentsInfo.eContentsKind) nJoinKind )
		{
		case BaseTable.NrPvpContentsInfo.eContentsKind.GuildBattle : OnClickGuildBattle(); break;
		case BaseTable.NrPvpContentsInfo.eContentsKind.SiegeGuildBattle : OnClickSiegeGuildBattle(); break;
		}
	}

	void OnClickGuildBattle()
	{
		// 길드가 있는지 체크함.
		if( NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 )
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("interface", 2023), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE );
			return;
		}

		// The menu closes before the palace and quest checks.
		Close();

		NrContentsConstant ContentsInfo = NrTSingleton<TableContentsConstant>.Instance.Get( 10002 );
		bool bQuestComplete = NrTSingleton<QuestManager>.Instance.IsQuestComplete( ContentsInfo.quest_num );
		string strTitle = string.Empty;
		string strContents = string.Empty;

		// Below palace level 4 with the quest unfinished, a message box is shown and
		// OnClickGuildBattle_OK runs from its OK button; otherwise it runs directly. Both paths
		// record the placement and play the same sound.
		if( NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < 4 && false == bQuestComplete)
		{
			strTitle = NTextManager.Instance.GetText("Interface", 492);
			strContents = NTextManager.Instance.GetText("Interface", 491);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClickGuildBattle_OK, null, strTitle, strContents);			
			NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvp_click");
			AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP);
			return;
		}

		OnClickGuildBattle_OK(string.Empty);
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvp_click");
		AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP);
	}

	void OnClickGuildBattle_OK(string strData)
	{
		// Inside town the guild battle dialog opens at once; elsewhere the client asks the server
		// to move the scene to town.
		if(Teldetec.Framework.Stage.Scene.CurScene  == Teldetec.Framework.Stage.Scene.Type.TOWN )
		{
			UIFormManager.Instance.OpenUIForm< PVP_GuildBattleDlg >("pvp_guildwar", TsLoadRequest.LoadType.None);
		}
		else
		{
			PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY SendPacket = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
			SendPacket.ScenePos = (int)Teldetec.Framework.Stage.Scene.Type.TOWN;
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, SendPacket );

			// The quest code tied to the same contents constant is split into package, group and
			// quest kind for the completion check.
			string QuestCode = NrTSingleton< QuestManager >.Instance.Get_OpenLimitNum( 10002 );
			byte QuestPakageKind = QuestManager.ParseQuestPackageKind( QuestCode );
			byte QuestGroupKind = QuestManager.ParseQuestGroupKind( QuestCode );
			Int16 QuestKind = QuestManager.ParseQuestKind( QuestCode );

			// 보수 수령에 대한 패킷을 보냄.
			NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();

			// An unfinished quest is started; once it is complete, a move to the PvP stage is
			// reserved instead.
			if( false == NrTSingleton<QuestManager>.Instance.IsComplete( QuestPakageKind, QuestGroupKind, QuestKind ) )
			{
				NrTSingleton< QuestManager >.Instance.StratQuest( QuestPakageKind, QuestGroupKind, QuestKind );
			}
			else
			{
				Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( new PvPStage() );
			}

			// The flag is set only on the path that leaves for town, not when the dialog opened
			// directly.
			NrTSingleton<PVP_GuildBattleManager>.Instance.IsOpenUI = true;
		}
	}

	void OnClickSiegeGuildBattle()
	{
		// 길드가 있는지 체크함.
		if( NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0 )
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("interface", 1821), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE );
			return;
		}
		
		// The branches below depend on the order of eSTATE values: states before application get a
		// notice, application opens a selection dialog, matching states get a notice, and later
		// states allow entry for matched applicants.
		SIEGE_GUILDBATTLE.DEFINE.eSTATE eMaterType = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState();
		if( SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION == eMaterType )
		{
			// During application, the reward flag chooses between the rival select dialog and the
			// region selection dialog.
			if( true == MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng )
			{
				// 이전 진행 보상내역.
				UIFormManager.Instance.OpenUIForm<Castle_GuildWar_RivalSelectDlg>( Castle_GuildWar_RivalSelectDlg.FORM_NAME, TsLoadRequest.LoadType.None );
				AudioManager.Instance.PlaySFX( UIObject, "ETC/UI_SFX_ALLIANCE_WAR" );
			}
			else
			{
				// 길드전 1단계 지원 지역 선택창.
				UIFormManager.Instance.OpenUIForm<Castle_GuildWarDlg>( Castle_GuildWarDlg.FORM_NAME, TsLoadRequest.LoadType.None );
				AudioManager.Instance.PlaySFX( UIObject, "ETC/UI_SFX_ALLIANCE_WAR" );
			}
		}
		else if( SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION > eMaterType )
		{
			GlobalFunc.SetSystemMessage( "지원을 시작 하세요 !! 3 번",  GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
		}
		else if( SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_START == eMaterType || SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_SAVE == eMaterType )
		{
			GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("Notify", 289),  GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
		}
		else
		{
			// Entry needs both matching and this user's application; if either one fails, the else
			// branch reports the missing application first, and the missing match only after that.
			if( true == MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching() && true == MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser( NrTSingleton<CUser>.Instance.UID ) )
			{
				// 리그전 입장.
				UIFormManager.Instance.OpenUIForm<Castle_GuildWar_RivalSelectDlg>( Castle_GuildWar_RivalSelectDlg.FORM_NAME, TsLoadRequest.LoadType.None );
				AudioManager.Instance.PlaySFX( UIObject, "ETC/UI_SFX_ALLIANCE_WAR" );
			}
			else
			{
				if( false == MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsApplyUser( NrTSingleton<CUser>.Instance.UID ) )
				{
					GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("Notify", 273), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE );
				}
				else if( false == MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsMatching() )
				{
					GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("Notify", 271), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE );
				}
			}
		}
	}
}
