using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using ValtaNix;
using Xunit;

/// <summary>
/// Two players in one PvP battle: the tester's client here, the guest's a SecondClient, each from
/// its own start against the same game stand-in, which shares the room and compares their hashes.
/// </summary>
[Collection( "Stages" )]
public class PvpTogetherJobTests : IDisposable
{
	public void Dispose()
	{
		new PvpBattleJobTests().Dispose();
	}

	/// <summary> The frames of room 1 whose hashes the game stand-in compared, found equal or not. </summary>
	static int HashFrames( bool equal )
	{
		return (int)Assembly.Load( "GameServer" ).GetType( "Program" ).GetMethod( "HashFrames" ).Invoke( null, new object[] { 1, equal } );
	}

	/// <summary> A player's running battle, until frames compared, ended by its finish button to its result. </summary>
	static void PlayToTheResult()
	{
		Assert.Equal( "pvp_battle", GlobalFunc.battle_mode );
		Assert.NotNull( SimBattleStage.battleRoom.GetPlayer( 10001 ) );
		Assert.NotNull( SimBattleStage.battleRoom.GetPlayer( 10002 ) );
		Assert.NotNull( SimBattleStage.battleRoom.GetPlayer( -5 ) );
		Assert.True( PvpJobTests.Run( () => HashFrames( true ) >= 10, 3000 ) );
		Assert.Equal( 0, HashFrames( false ) );
		PvpJobTests.Press( UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" ), "Button_finishbattle" );
		TerritoryMenuJobTests.Yes();
		PVP_BattleResultDlg result = null;
		Assert.True( PvpJobTests.Run( () => ( result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>( "PVP_BattleResult6" ) ) != null && result.Visible, 600 ) );
	}

	/// <summary> The guest (in the SecondClient): the lobby's free battle lists the tester's room, its map named when chosen; entered. </summary>
	static PVP_FreeRoomDlg GuestEntersTheTestersRoom( string map )
	{
		PvpJobTests.Press( PvpJobTests.Lobby(), "PVP_MainUI_SelectFree" );
		PVP_FreeRoomListDlg list = null;
		Transform row = null;
		Assert.True( PvpJobTests.Run( () => ( list = UIFormManager.Instance.FindUIForm<PVP_FreeRoomListDlg>( "PVP_FreeRoomList2" ) ) != null && list.Visible, 300 ) );
		// Until the tester's room is made, the list's refresh.
		for ( int i = 0; i < 100 && !PvpJobTests.Run( () => ( row = NkUtil.GetChild( list.UIObject.transform, "PvpRoomList_1" ) ) != null && row.gameObject.activeSelf, 60 ); i++ )
		{
			list.GetControl<UIButtonEx>( "Btn_ResultRefresh" ).SendMessage( "OnClick" );
		}
		row.gameObject.SendMessage( "OnClick" );
		Assert.Equal( map, list.GetControl<UILabel>( "Label_Info1" ).text );
		list.GetControl<UIButtonEx>( "Btn_Enter" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<CPvproom>.Instance.RoomID == 1, 300 ) );
		return UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>( "PVP_FreeRoom2" );
	}

	/// <summary> The guest in the tester's free room: it shows the chief's CPU, and its start button readies the guest for the battle. </summary>
	static void GuestEntersTheRoom()
	{
		PvpJobTests.EnterLobby( "guest", "guest" );
		PVP_FreeRoomDlg roomDlg = GuestEntersTheTestersRoom( "The plain" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Slot( roomDlg, 3, "Label_Name" ).GetComponent<UILabel>().text == "NPC", 300 ) );
		PvpJobTests.Press( roomDlg, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 3000 ) );
	}

	/// <summary> The guest's part of the battle with equal hashes. </summary>
	public static void Guest()
	{
		try
		{
			GuestEntersTheRoom();
			PlayToTheResult();
		}
		finally
		{
			new PvpBattleJobTests().Dispose();
		}
	}

	/// <summary> The guest whose simulator goes out of step (its palace's hit points its own): told so, its box's OK returns it to the lobby. </summary>
	public static void GuestOutOfStep()
	{
		try
		{
			GuestEntersTheRoom();
			Assert.True( PvpJobTests.Run( () => HashFrames( true ) >= 3, 3000 ) );
			SimBattleStage.battleRoom.GetPlayer( 10002 ).playerPalace.HP -= 1;
			MessageBoxDlg box = null;
			Assert.True( PvpJobTests.Run( () => ( box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" ) ) != null && box.Visible, 600 ) );
			Assert.Equal( NTextManager.Instance.GetText( "System", "385" ), box.GetControl<UILabel>( "Label_Contents" ).text );
			PvpJobTests.Press( box, "Button_Yes" );
			Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
		}
		finally
		{
			new PvpBattleJobTests().Dispose();
		}
	}

	/// <summary> The raid room's roles and CPUs as both clients show them: the tester the guard (slot 1), the raider's slot a CPU. </summary>
	static void RaidRoomShows( PVP_FreeRoomDlg roomDlg )
	{
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		Assert.True( PvpJobTests.Run( () => room.GetUserInfo( 1 ).UID == 10001 && room.GetUserInfo( 2 ).UID < 0 && room.GetUserInfo( 3 ).UID < 0, 600 ) );
		Assert.Equal( "tester", PvpJobTests.Slot( roomDlg, 1, "Label_Name" ).GetComponent<UILabel>().text );
		Assert.Equal( "Guard", PvpJobTests.Slot( roomDlg, 1, "Label_BlueRole" ).GetComponent<UILabel>().text );
		Assert.Equal( "Raider", PvpJobTests.Slot( roomDlg, 2, "Label_BlueRole" ).GetComponent<UILabel>().text );
	}

	/// <summary>
	/// A player's raid battle (the use map's): its mission text in words, ended by the use map's end
	/// condition, the fort held ("held" 1: the vanguard's team, the players', wins) with equal hashes;
	/// its result, then the summary naming the raid's map and the custom battle, whose OK returns to
	/// the lobby.
	/// </summary>
	static void PlayTheRaidToItsEnd( List<string> faults )
	{
		Assert.Equal( "usemap", GlobalFunc.battle_mode );
		AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" );
		Assert.True( PvpJobTests.Run( () => dlg.GetControl<UILabel>( "Label_GuideCondition" ).text == "Hold the fort for 5 seconds.", 600 ) );
		PVP_BattleResultDlg result = PvpBattleJobTests.TheResult( 3000 );
		Assert.Equal( 1, SimBattleStage.battleRoom.GetPlayerList()[0].usemapValues[0] );
		Assert.True( HashFrames( true ) >= 10 );
		Assert.Equal( 0, HashFrames( false ) );
		Assert.Equal( 1, NrTSingleton<CPvproom>.Instance.WinnerTeamID );
		PvpJobTests.Press( result, "Button_OK" );
		PVP_BattleResultAllDlg summary = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "PVP_BattleResultAll" );
		Assert.StartsWith( "The river fort\n커스텀전투\n", summary.GetControl<UILabel>( "Label_RoomInfo" ).text );
		PvpJobTests.Press( summary, "Btn_Ok" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
		Application.RegisterLogCallback( null );
		Assert.Empty( faults );
	}

	/// <summary> The NullReferenceExceptions logged from now on. </summary>
	static List<string> NullReferences()
	{
		List<string> faults = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( text.Contains( "NullReferenceException" ) ) lock ( faults ) faults.Add( text ); } );
		return faults;
	}

	/// <summary> The guest: the list names the raid room's map; entered (the vanguard's slot), it shows the roles and CPUs, and the guest readies for the raid. </summary>
	public static void RaidGuest()
	{
		try
		{
			PvpJobTests.EnterLobby( "guest", "guest" );
			List<string> faults = NullReferences();
			PVP_FreeRoomDlg roomDlg = GuestEntersTheTestersRoom( "The river fort" );
			RaidRoomShows( roomDlg );
			Assert.Equal( "Vanguard", PvpJobTests.Slot( roomDlg, 0, "Label_BlueRole" ).GetComponent<UILabel>().text );
			PvpJobTests.Press( roomDlg, "Btn_Start" );
			Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 3000 ) );
			PlayTheRaidToItsEnd( faults );
		}
		finally
		{
			new PvpBattleJobTests().Dispose();
		}
	}

	/// <summary> The tester makes a free room, closes its slot 1 and puts a CPU in slot 3 (GS_PVP_TYPE_CHANGE_REQ, told to the room), and, the guest in and ready, starts the battle. </summary>
	static Thread StartWithTheGuest( string guestPart )
	{
		Thread guest = SecondClient.Run( typeof( PvpTogetherJobTests ), guestPart );
		PVP_FreeRoomDlg roomDlg = PvpJobTests.MakeRoom();
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		PvpBattleJobTests.CloseSlot( roomDlg, 1 );
		PvpBattleJobTests.CloseSlot( roomDlg, 3 );
		PvpBattleJobTests.PutACpu( roomDlg, 3 );
		Assert.True( PvpJobTests.Run( () => room.GetUserInfo( 2 ).UID == 10002 && room.GetUserInfo( 2 ).IsReady == 1, 20000 ) );
		PvpJobTests.Press( roomDlg, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 3000 ) );
		return guest;
	}

	/// <summary>
	/// After a CPU battle with a tower beside the palace, ended to the lobby, the tester makes a free
	/// room with a CPU; the guest enters it from the list, sees the CPU and readies (both see the room's
	/// GS_PVP_ENTERROOM_NFY and GS_PVP_TYPE_CHANGE_NFY); the chief's start starts the battle of both
	/// players and the CPU for both (GS_PVP_USERS_BATTLEINFO_NFY), played in lock-step: the tester's tower, dragged from the build
	/// list by the finger, stands where the CPU battle's stood (the battle's map starts clean); each
	/// reports its hash in its frame syncs (CLIENT_GS_FRAME_SYNC_NFY), which the stand-in finds
	/// equal, and each ends it to its result.
	/// </summary>
	[Fact]
	public void TwoPlayersMeetInAFreeRoomAndPlayItsBattleInLockStepWithEqualHashes()
	{
		PvpJobTests.EnterLobby();
		PvpBattleJobTests.StartTheCpuBattle();
		PvpRankingJobTests.DragATowerBesideThePalace( UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" ), SimBattleStage.battleRoom.GetPlayer( 10001 ) );
		PvpJobTests.Press( UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" ), "Button_finishbattle" );
		TerritoryMenuJobTests.Yes();
		PvpJobTests.Press( PvpBattleJobTests.TheResult( 600 ), "Button_OK" );
		PvpJobTests.Press( UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "PVP_BattleResultAll" ), "Btn_Ok" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
		Thread guest = StartWithTheGuest( "Guest" );
		PvpRankingJobTests.DragATowerBesideThePalace( UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" ), SimBattleStage.battleRoom.GetPlayer( 10001 ) );
		PlayToTheResult();
		Assert.True( guest.Join( TimeSpan.FromMinutes( 2 ) ) );
		Assert.Null( SecondClient.Failure );
	}

	/// <summary>
	/// A hash that differs from the chief's (the guest's simulator out of step) is named to the room
	/// (GS_PVP_HASHKEY_FAILED_NFY, a frame sync's event): the guest is told it left the battle.
	/// </summary>
	[Fact]
	public void AGuestOutOfStepIsToldByTheHashCheckAndReturnsToTheLobby()
	{
		PvpJobTests.EnterLobby();
		Thread guest = StartWithTheGuest( "GuestOutOfStep" );
		Assert.True( PvpJobTests.Run( () => HashFrames( false ) > 0, 3000 ) );
		Assert.True( guest.Join( TimeSpan.FromMinutes( 2 ) ) );
		Assert.Null( SecondClient.Failure );
	}

	/// <summary>
	/// The raid room (the room making's Raid tab, on the use map raid1): the chief takes the guard's
	/// role and puts CPUs in the raider's and keeper's slots; the guest, from the list that names the
	/// raid's map, enters the vanguard's slot and readies; both show the roles and CPUs; the chief's
	/// start (GS_PVP_BOSS_GAMESTART_REQ) loads the use map's battle on both (GS_PVP_USERS_BATTLEINFO_NFY
	/// of the room's map), which runs in lock-step with equal hashes to the use map's end on both,
	/// then the lobby again.
	/// </summary>
	[Fact]
	public void TheRaidRoomsUseMapBattleRunsForBothInLockStepToItsEnd()
	{
		PvpJobTests.EnterLobby();
		Thread guest = SecondClient.Run( typeof( PvpTogetherJobTests ), "RaidGuest" );
		List<string> faults = NullReferences();
		PVP_FreeRoomDlg roomDlg = PvpJobTests.MakeRoom( "Checkbox_Raid" );
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		PvpJobTests.ChooseTheSecondRole( roomDlg, 0 );
		Assert.True( PvpJobTests.Run( () => room.GetUserInfo( 1 ).UID == 10001, 300 ) );
		foreach ( int slot in new int[] { 2, 3 } )
		{
			PvpBattleJobTests.CloseSlot( roomDlg, slot );
			PvpBattleJobTests.PutACpu( roomDlg, slot );
		}
		Assert.True( PvpJobTests.Run( () => room.GetUserInfo( 0 ).UID == 10002 && room.GetUserInfo( 0 ).IsReady == 1, 20000 ) );
		RaidRoomShows( roomDlg );
		PvpJobTests.Press( roomDlg, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 3000 ) );
		PlayTheRaidToItsEnd( faults );
		Assert.True( guest.Join( TimeSpan.FromMinutes( 2 ) ) );
		Assert.Null( SecondClient.Failure );
	}
}
