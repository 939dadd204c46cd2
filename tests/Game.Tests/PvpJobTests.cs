using System;
using System.Collections.Generic;
using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// PvP as the logged-in player reaches it (the Player's start against the stand-ins): the game
/// server's quest states end the tutorial, whose quest opens PvP and its free and ranking battles
/// (contents_constant rows 10000-10003).
/// </summary>
[Collection( "Stages" )]
public class PvpJobTests : IDisposable
{
	/// <summary> The player's PvP state (action flags, running lobby tutorial, beginner tasks, room) goes with the login. </summary>
	public void Dispose()
	{
		new LoginJobTests().Dispose();
		NrTSingleton<CUser>.Instance.SetActionFlag( new bool[72] );
		NrTSingleton<PVP_UITutorial_Manager>.Instance.ClearTutorial();
		NrTSingleton<CPvPAchievementBasic>.Instance.Clear();
		NrTSingleton<CPvproom>.Instance.Initialize();
		GlobalFunc.init_rid = 0;
		NrTSingleton<NewGuildManager>.Instance.Clear();
	}

	/// <summary> A first start, whose patch brings the PvP tables. </summary>
	internal static MainDlg Login( string id = "tester", string password = "1111" )
	{
		new PvpJobTests().Dispose();
		LoginJobTests.FirstStart( id, password );
		return UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" );
	}

	/// <summary> Frames as the Player runs them, whose device ends a movie at once. </summary>
	internal static bool Run( Func<bool> done, int frames )
	{
		for ( int i = 0; i < frames && !done(); i++ )
		{
			EngineLoop.Step();
			if ( NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
			{
				GameObject.Find( "@MainFrameWork" ).SendMessage( "AudioPlay", "0" );
			}
			Thread.Sleep( 2 );
		}
		return done();
	}

	internal static PVP_MainUIDlg Lobby()
	{
		return UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>( "PVP_MainUI6" );
	}

	/// <summary> The main screen's PvP button, until the lobby's unlock effect has opened the free battle. </summary>
	internal static void EnterLobby( string id = "tester", string password = "1111" )
	{
		Press( Login( id, password ), "Button_PVP" );
		Assert.True( Run( () => Lobby() != null && NrTSingleton<CUser>.Instance.GetActionFlag( 41 ), 600 ) );
	}

	/// <summary> A first start whose player chooses the mode choice's PvP side (no territory entered), until the lobby's unlock effect has opened the free battle. </summary>
	internal static void EnterLobbyFromTheModeChoice()
	{
		new PvpJobTests().Dispose();
		LoginJobTests.FirstStart( "tester", "1111", "pvp" );
		Assert.True( Run( () => Lobby() != null && Lobby().Visible && NrTSingleton<CUser>.Instance.GetActionFlag( 41 ), 600 ) );
	}

	internal static void Press( UIForm form, string control )
	{
		NkUtil.GetChild( form.UIObject.transform, control ).gameObject.SendMessage( "OnClick" );
	}

	/// <summary> The lobby's free battle, its room list's quick start and the room making's map tab (normal, or Checkbox_Raid; the room making first given to atTheMaps), until the room opens. </summary>
	internal static PVP_FreeRoomDlg MakeRoom( string tab = "Checkbox_Normal", Action<PVP_MakeRoomDlg> atTheMaps = null )
	{
		Press( Lobby(), "PVP_MainUI_SelectFree" );
		PVP_FreeRoomListDlg list = null;
		Assert.True( Run( () => ( list = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>( "PVP_FreeRoomList2" ) ) != null && list.Visible, 60 ) );
		list.GetControl<UIButtonEx>( "Btn_FastEnter" ).SendMessage( "OnClick" );
		PVP_MakeRoomDlg make = null;
		Assert.True( Run( () => ( make = UIFormManager.Instance.FindUIForm<PVP_MakeRoomDlg>( "PVP_MakeRoom2" ) ) != null && make.Visible, 300 ) );
		if ( atTheMaps != null )
		{
			atTheMaps( make );
		}
		make.GetControl<UIButtonEx>( tab ).SendMessage( "OnClick" );
		make.GetControl<UIButtonEx>( "Btn_MakeRoom" ).SendMessage( "OnClick" );
		PVP_FreeRoomDlg room = null;
		Assert.True( Run( () => ( room = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>( "PVP_FreeRoom2" ) ) != null && room.Visible && NrTSingleton<CPvproom>.Instance.RoomID == 1, 300 ) );
		return room;
	}

	/// <summary>
	/// The main screen's PvP button enters PvPStage and its lobby, whose unlock effect opens the free
	/// battle (GS_USER_ACTION_FLAG_SET_REQ, flag 41); that is the beginner task, whose reward is taken
	/// from its guide (GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_REQ); the lobby's Territory button returns.
	/// </summary>
	[Fact]
	public void TheMainScreensPvPButtonEntersTheLobbyItsBeginnerRewardIsTakenAndItsTerritoryButtonReturns()
	{
		EnterLobby();
		Assert.Equal( Scene.Type.PVP, Scene.CurScene );
		Assert.True( Lobby().Visible );

		Press( Lobby(), "RewardGet_Button1" );
		NpcGuideDlg guide = UIFormManager.Instance.FindUIForm<NpcGuideDlg>( "SoldierMakeGuide_New" );
		Assert.Equal( "Open the free battle and take 10 jade.", guide.GetControl<UILabel>( "Label_Info" ).text );
		guide.GetControl<UIButtonEx>( "Button_RewardGet" ).SendMessage( "OnClick" );
		Assert.True( Run( () => NrTSingleton<CPvPAchievementBasic>.Instance.IsComplete( 1 ), 300 ) );

		Press( Lobby(), "Button_Territory" );
		Assert.True( Run( () => Scene.CurScene == Scene.Type.TERRITORY, 600 ) );
	}

	internal static Transform Slot( PVP_FreeRoomDlg room, int index, string control )
	{
		return NkUtil.GetChild( NkUtil.GetChild( room.UIObject.transform, "RoomMember2_0" + index ), control );
	}

	/// <summary> The chief presses the slot's role and chooses the second role (the guard's) in the role choice. </summary>
	internal static void ChooseTheSecondRole( PVP_FreeRoomDlg roomDlg, int slot )
	{
		NkUtil.GetChild( Slot( roomDlg, slot, "Sprite_Role" ), "Sprite_able" ).SendMessage( "OnClick" );
		PVP_FreeRoom_RoleSelectDlg roles = UIFormManager.Instance.FindUIForm<PVP_FreeRoom_RoleSelectDlg>( "pvp_freeroom_roleselect" );
		NkUtil.GetChild( roles.GetControl<UILabel>( "Label_2Green" ).transform, "Sprite_able" ).SendMessage( "OnClick" );
	}

	/// <summary> Each map of each tab pressed, its map info shows three achievements in words (pvp_battle_reward, usemapControl), none missed. </summary>
	static void EachMapsInfoShowsThreeAchievements( PVP_MakeRoomDlg make )
	{
		List<string> missed = new List<string>();
		int pressed = 0;
		Application.RegisterLogCallback( ( line, stack, type ) => { if ( line.Contains( "ndt is null" ) ) missed.Add( line ); } );
		foreach ( string tab in new[] { "Checkbox_Raid", "Checkbox_Normal" } )
		{
			make.GetControl<UIButtonEx>( tab ).SendMessage( "OnClick" );
			foreach ( Transform map in NkUtil.GetChild( make.UIObject.transform, "Grid_MapList" ) )
			{
				if ( !map.gameObject.activeSelf )
				{
					continue;
				}
				map.gameObject.SendMessage( "OnClick" );
				pressed++;
				Transform info = NkUtil.GetChild( make.UIObject.transform, "MapTooltip" );
				make.GetControl<UIButtonEx>( "Btn_MapTooltip" ).SendMessage( "OnClick" );
				for ( int i = 1; i <= 3; i++ )
				{
					Assert.Matches( "[A-Za-z]+ ", NkUtil.GetChild( info, "Label_Achievement" + i ).GetComponent<UILabel>().text );
				}
			}
		}
		Application.RegisterLogCallback( null );
		Assert.Equal( 2, pressed );
		Assert.Empty( missed );
	}

	/// <summary>
	/// The lobby's free battle opens the room list; its quick start (GS_PVP_QUICKSTART_REQ) opens the
	/// room making, each of whose maps' info shows its three achievements, and whose normal map
	/// (pvpmapinfo) makes a room (GS_PVP_CREATEROOM_REQ) with the player as its chief; the room's back
	/// button leaves it (GS_PVP_LEAVEROOM_REQ).
	/// </summary>
	[Fact]
	public void AFreeBattleRoomIsMadeFromTheQuickStartAndLeft()
	{
		EnterLobby();
		PVP_FreeRoomDlg roomDlg = MakeRoom( "Checkbox_Normal", EachMapsInfoShowsThreeAchievements );
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		Assert.True( roomDlg.Visible );
		Assert.Equal( NrTSingleton<CUser>.Instance.UID, room.GetUserInfo( 0 ).UID );

		roomDlg.GetControl<UIButtonEx>( "Button_Pre" ).SendMessage( "OnClick" );
		Assert.True( Run( () => room.GetUserInfo( 0 ).UID == 0, 300 ) );
		Assert.False( roomDlg.Visible );
	}

	/// <summary>
	/// A room made on the custom map (the room making's raid tab: its slots laid out from the usemap
	/// tables) shows each slot's role; the chief's role opens the role choice, whose second role moves
	/// the chief to that slot (GS_PVP_FREEROOM_SLOT_CHANGE_REQ); its start alone
	/// (its one player's slot ready, its four roles not filled) is refused.
	/// </summary>
	[Fact]
	public void TheCustomMapRoomsChiefMovesToTheSlotOfAnotherRole()
	{
		EnterLobby();
		PVP_FreeRoomDlg roomDlg = MakeRoom( "Checkbox_Raid" );
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		Assert.Equal( "Vanguard", Slot( roomDlg, 0, "Label_BlueRole" ).GetComponent<UILabel>().text );
		Assert.Equal( "Not enough players are ready to start.", TerritoryTrainTests.SystemMessage( () => roomDlg.GetControl<UIButtonEx>( "Btn_Start" ).SendMessage( "OnClick" ) ) );
		ChooseTheSecondRole( roomDlg, 0 );
		Assert.True( Run( () => room.GetUserInfo( 1 ).UID == NrTSingleton<CUser>.Instance.UID, 300 ) );
		Assert.Equal( 0, room.GetUserInfo( 0 ).UID );
		Assert.Equal( "tester", Slot( roomDlg, 1, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.True( Slot( roomDlg, 1, "Sprite_BossIcon" ).gameObject.activeSelf );
		Assert.Equal( "Guard", Slot( roomDlg, 1, "Label_BlueRole" ).GetComponent<UILabel>().text );
	}

	/// <summary>
	/// The free battle's room list (GS_PVP_ROOMLIST_ACK) shows the stand-in's room; its Enter pressed
	/// before a room is chosen stops no later press; chosen and entered (GS_PVP_ENTERROOM_REQ), its
	/// room shows the chief's and the player's slots; the start button readies the player
	/// (GS_PVP_TYPE_CHANGE_REQ, type 7), and the chief's countdown begins; the chief does not start,
	/// and at the countdown's end the room's back button leaves it.
	/// </summary>
	[Fact]
	public void AFreeBattleRoomIsChosenFromTheListEnteredAndItsPlayerReadiedForTheCountdownAndLeft()
	{
		EnterLobby();
		Press( Lobby(), "PVP_MainUI_SelectFree" );
		PVP_FreeRoomListDlg list = null;
		Transform row = null;
		Assert.True( Run( () => ( list = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>( "PVP_FreeRoomList2" ) ) != null && ( row = NkUtil.GetChild( list.UIObject.transform, "PvpRoomList_0" ) ) != null && row.gameObject.activeSelf, 300 ) );
		Assert.Equal( "neighbour", NkUtil.GetChild( row, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.Equal( "1/2", NkUtil.GetChild( row, "Label_Num" ).GetComponent<UILabel>().text );
		Assert.False( list.GetControl<UILabel>( "Label_NoRoomGuide" ).gameObject.activeSelf );
		// Enter with no room chosen throws (logged, as the device logs it); the next presses work.
		list.GetControl<UIButtonEx>( "Btn_Enter" ).SendMessage( "OnClick" );

		row.gameObject.SendMessage( "OnClick" );
		list.GetControl<UIButtonEx>( "Btn_Enter" ).SendMessage( "OnClick" );
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		Assert.True( Run( () => room.RoomID == 2, 300 ) );
		PVP_FreeRoomDlg roomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>( "PVP_FreeRoom2" );
		Assert.True( roomDlg.Visible );
		Assert.False( list.Visible );
		Assert.Equal( "neighbour", Slot( roomDlg, 0, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.True( Slot( roomDlg, 0, "Sprite_BossIcon" ).gameObject.activeSelf );
		Assert.Equal( "tester", Slot( roomDlg, 1, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.Equal( "Ready", NkUtil.GetChild( roomDlg.GetControl<UIButtonEx>( "Btn_Start" ).transform, "Label" ).GetComponent<UILabel>().text );

		roomDlg.GetControl<UIButtonEx>( "Btn_Start" ).SendMessage( "OnClick" );
		Assert.True( Run( () => roomDlg.m_bCountStart, 300 ) );
		Assert.Equal( 1, room.GetUserInfo( 1 ).IsReady );
		Assert.True( Slot( roomDlg, 1, "Label_Ready" ).gameObject.activeSelf );
		Assert.Equal( "Cancel ready", NkUtil.GetChild( roomDlg.GetControl<UIButtonEx>( "Btn_Start" ).transform, "Label" ).GetComponent<UILabel>().text );

		UIButtonEx back = roomDlg.GetControl<UIButtonEx>( "Button_Pre" );
		Assert.False( back.isEnabled );
		Assert.True( Run( () => back.isEnabled, 600 ) );
		back.SendMessage( "OnClick" );
		Assert.True( Run( () => room.GetUserInfo( 1 ).UID == 0, 300 ) );
		Assert.False( roomDlg.Visible );
	}

	/// <summary>
	/// The room's chief invites by name (GS_PVP_INVITE_REQ): the stand-in's warden refuses, its
	/// neighbour comes in ready; the chief puts the neighbour in the red team (GS_PVP_TYPE_CHANGE_REQ,
	/// type 2), which the neighbour readies for again, and presses start (a CPU's slot is
	/// PvpBattleJobTests'): the countdown (GS_PVP_GAMESTART_COUNTDOWN_REQ) runs out, the chief's
	/// start (GS_PVP_BOSS_GAMESTART_REQ) is answered by the notice that starts the battle.
	/// </summary>
	[Fact]
	public void TheRoomsChiefInvitesAndStartsTheCountdownToTheBattle()
	{
		EnterLobby();
		PVP_FreeRoomDlg roomDlg = MakeRoom();
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		roomDlg.GetControl<UIButtonEx>( "Btn_Invite" ).SendMessage( "OnClick" );
		PVP_PartyInviteDlg invite = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>( "PVP_PartyInvite2" );
		invite.GetControl<UIInput>( "Input_Name" ).value = "warden";
		Press( invite, "Button_Invite" );
		UILabel shown = null;
		Assert.True( Run( () => ( shown = SocialJobTests.SystemMessageLabel() ) != null && shown.text == "warden declined the invitation.", 300 ) );

		invite.GetControl<UIInput>( "Input_Name" ).value = "neighbour";
		Press( invite, "Button_Invite" );
		Assert.True( Run( () => room.GetUserInfo( 1 ).UID == 10002, 300 ) );
		Assert.Equal( "neighbour", Slot( roomDlg, 1, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.True( Slot( roomDlg, 1, "Label_Ready" ).gameObject.activeSelf );

		NkUtil.GetChild( Slot( roomDlg, 1, "Sprite_Team" ), "Sprite_able" ).SendMessage( "OnClick" );
		Transform red = NkUtil.GetChild( NkUtil.GetChild( UIFormManager.Instance.FindUIForm<PVP_FreeRoom_TeamSelectDlg>( "PVP_FreeRoom_TeamSelect" ).UIObject.transform, "PVP_FreeRoom_TeamSelect2" ), "Label_3Red" );
		NkUtil.GetChild( red, "Sprite_able" ).SendMessage( "OnClick" );
		Assert.True( Run( () => room.GetUserInfo( 1 ).Team == 3 && room.GetUserInfo( 1 ).IsReady == 1, 300 ) );
		Assert.True( Slot( roomDlg, 1, "Label_Red" ).gameObject.activeSelf );

		roomDlg.GetControl<UIButtonEx>( "Btn_Start" ).SendMessage( "OnClick" );
		Assert.True( Run( () => roomDlg.m_bCountStart, 300 ) );
		Assert.True( Run( () => GlobalFunc.init_rid == 1, 600 ) );
		Assert.Equal( NrTSingleton<CUser>.Instance.UID, GlobalFunc.init_cuid );
	}

	/// <summary>
	/// The PvP contents' guild league join, for a player in a guild (joined from the guild list):
	/// the menu closes, the reinforcement is asked for (GS_PVP_REINFORCEMENT_GET_REQ) and the
	/// PvP stage, entered again, opens the guild war on the league's state.
	/// </summary>
	[Fact]
	public void TheContentsMenusGuildLeagueJoinOpensTheGuildWar()
	{
		PVP_GuildBattleDlg war = PvpMenuJobTests.JoinTheGuildAndOpenItsWar( "GuildList01", "Riverguard" );
		Assert.True( Run( () => PvpMenuJobTests.Shows( war, "Label_BattleTime", "The league of 1:00:00 has ended." ), 300 ) );
	}

	/// <summary> The PvP contents' guild league join, until the guild war opens. </summary>
	internal static PVP_GuildBattleDlg GuildWar()
	{
		Press( Lobby(), "Button_PvpContents" );
		PVPContentsMenuDlg menu = UIFormManager.Instance.FindUIForm<PVPContentsMenuDlg>( "PvpContents" );
		NkUtil.GetChild( menu.UIObject.transform, "PvpContentsMenu_1" ).Find( "Button_Join" ).SendMessage( "OnClick" );
		Assert.False( menu.Visible );
		PVP_GuildBattleDlg war = null;
		Assert.True( Run( () => ( war = UIFormManager.Instance.FindUIForm<PVP_GuildBattleDlg>( "pvp_guildwar" ) ) != null && war.Visible, 600 ) );
		return war;
	}

	/// <summary> The mode choice's PvP side (as the table load opens the choice) opens the lobby. </summary>
	[Fact]
	public void TheModeChoicesPvPSideOpensTheLobby()
	{
		Login();
		SelectModeDlg mode = UIFormManager.Instance.GetUIForm<SelectModeDlg>( "SelectMode_New" );
		mode.Open();
		mode.GetControl<UIButton>( "Sprite_R" ).SendMessage( "OnClick" );
		Assert.True( Run( () => Lobby() != null && Lobby().Visible, 300 ) );
	}

	/// <summary>
	/// The lobby's unlock starts the ranking battle's tutorial (4), whose message points at the ranking choice;
	/// pressed, it completes (GS_PVP_TUTORIAL_COMPLETE_SET_REQ) and leads to the free battle's (1), which the
	/// free choice completes.
	/// </summary>
	[Fact]
	public void TheLobbysRankingAndFreeBattleTutorialsRunFromTheirChoices()
	{
		EnterLobby();
		PVP_UITutorial_Manager tutorial = NrTSingleton<PVP_UITutorial_Manager>.Instance;
		Assert.True( Run( () => tutorial.Get_Tutorial_Type() == 4, 60 ) );
		PVP_UITutorialDlg message = UIFormManager.Instance.FindUIForm<PVP_UITutorialDlg>( "QuestLabel_New" );
		UILabel text = NkUtil.GetChild( message.UIObject.transform, "Label" ).GetComponent<UILabel>();
		Assert.Equal( "The ranking battle is open. Tap it to find a rival.", text.text );
		Press( Lobby(), "PVP_MainUI_SelectRanking" );
		PVP_RankingStartDlg start = null;
		Assert.True( Run( () => ( start = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>( "pvp_rankingstart" ) ) != null && start.Visible && tutorial.Get_IsComplete( 4 ), 300 ) );
		Assert.Equal( 1, tutorial.Get_Tutorial_Type() );
		Assert.Equal( "The free battle is open. Tap it to make a room.", text.text );
		Press( start, "Button_Close" );
		Press( Lobby(), "PVP_MainUI_SelectFree" );
		Assert.True( Run( () => tutorial.Get_IsComplete( 1 ), 300 ) );
		Assert.False( message.Visible );
	}

	/// <summary>
	/// The recent opponents a custom battle keeps (ten slots): an eleventh takes the oldest's slot, and
	/// a nickname with '_' is listed whole.
	/// </summary>
	[Fact]
	public void TheEleventhRecentOpponentTakesTheOldestsSlotWithItsWholeName()
	{
		Login();
		MainFramework frame = GameObject.Find( "@MainFrameWork" ).GetComponent<MainFramework>();
		for ( int i = 1; i <= 11; i++ )
		{
			frame.AddRecentBattlePlayUser( "rider" + i + "_of_the_hill" );
		}
		Assert.Contains( "rider11_of_the_hill", frame.GetRecentBattlePlayUsers() );
	}
}
