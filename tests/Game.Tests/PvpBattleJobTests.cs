using System;
using System.Collections.Generic;
using System.IO;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// A PvP battle against the CPU as the lobby's free battle plays it: a room made from the quick
/// start, a CPU put in the other team's slot, the room's start (its countdown) sends
/// GS_PVP_CPUBATTLE_REQ, and the game stand-in's answer loads the battle stage.
/// </summary>
[Collection( "Stages" )]
public class PvpBattleJobTests : IDisposable
{
	/// <summary> The login's state, and the battle's scene and dialogs, are not left to the next test. </summary>
	public void Dispose()
	{
		new PvpJobTests().Dispose();
		EngineLoop.Reset();
	}

	/// <summary> A member row's control in the room, as the player presses it: a shown one (it and its parents active). </summary>
	internal static void PressSlot( PVP_FreeRoomDlg room, int slot, string control )
	{
		GameObject pressed = NkUtil.GetChild( PvpJobTests.Slot( room, slot, control ), "Sprite" + ( control == "Label_Npc" ? "_Bg" : string.Empty ) ).gameObject;
		Assert.True( pressed.activeInHierarchy, control + " of slot " + slot + " is not shown" );
		pressed.SendMessage( "OnClick" );
	}

	/// <summary> The chief closes the slot (its Sprite_Out), until the slot shows closed (its NPC and User choices). </summary>
	internal static void CloseSlot( PVP_FreeRoomDlg room, int slot )
	{
		PressSlot( room, slot, "Sprite_Out" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Slot( room, slot, "Label_Npc" ).gameObject.activeInHierarchy, 300 ) );
	}

	/// <summary> The chief puts a CPU in the slot: its NPC choice, which a closed slot shows. </summary>
	internal static void PutACpu( PVP_FreeRoomDlg room, int slot )
	{
		PressSlot( room, slot, "Label_Npc" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<CPvproom>.Instance.GetUserInfo( slot ).UID < 0, 300 ) );
	}

	/// <summary>
	/// The lobby's free battle, its quick start's room, whose chief closes slots 1 to 3 and puts a
	/// CPU in slot 2 (the other team's), and its start.
	/// </summary>
	internal static void StartTheCpuBattle()
	{
		PVP_FreeRoomDlg room = PvpJobTests.MakeRoom();
		foreach ( int slot in new int[] { 1, 2, 3 } )
		{
			CloseSlot( room, slot );
		}
		PutACpu( room, 2 );
		PvpJobTests.Press( room, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 1500 ) );
	}

	/// <summary>
	/// The room's start sends GS_PVP_CPUBATTLE_REQ; the answer's player and CPU enter the battle
	/// stage, each with its palace, each side's CPU control
	/// row found (no "CPUCONTROL Error" logged).
	/// </summary>
	[Fact]
	public void TheFreeRoomsStartWithACpuLoadsTheBattleStage()
	{
		PvpJobTests.EnterLobby();
		List<string> missing = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( text.Contains( "CPUCONTROL Error" ) ) lock ( missing ) missing.Add( text ); } );
		StartTheCpuBattle();
		Application.RegisterLogCallback( null );
		Assert.Empty( missing );
		Assert.Equal( Scene.Type.SIMULATOR_BATTLE, Scene.CurScene );
		Assert.Equal( "cpu_battle", GlobalFunc.battle_mode );
		Simulator.SimBattleRoom battle = SimBattleStage.battleRoom;
		Assert.NotNull( battle.GetPlayer( NrTSingleton<CUser>.Instance.UID ) );
		Assert.NotNull( battle.GetPlayer( -4 ).playerPalace );
		Assert.NotNull( battle.GetPlayer( NrTSingleton<CUser>.Instance.UID ).playerPalace );
	}

	/// <summary>
	/// A raid room (the room making's Raid tab, on the use map raid1) of one player and CPUs: the
	/// chief, in the vanguard's slot, puts CPUs in the others (open to no player, shown closed); its start
	/// (GS_PVP_CPUBATTLE_REQ, the answer's hash of the raid's ground map) reaches the result with no
	/// "load map error" and no exception.
	/// </summary>
	[Fact]
	public void ARaidRoomOfOnePlayerAndCpusPlaysItsBattleToTheResult()
	{
		PvpJobTests.EnterLobby();
		List<string> errors = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( text.Contains( "load map error" ) || text.Contains( "Exception" ) ) lock ( errors ) errors.Add( text ); } );
		PVP_FreeRoomDlg room = PvpJobTests.MakeRoom( "Checkbox_Raid" );
		foreach ( int slot in new int[] { 1, 2, 3 } )
		{
			PutACpu( room, slot );
		}
		PvpJobTests.Press( room, "Btn_Start" );
		TheResult( 3000 );
		Application.RegisterLogCallback( null );
		Assert.Empty( errors );
	}

	/// <summary> A tap on a building of the battle, in the middle of its box, as the device reports it. </summary>
	internal static void TapBuilding( Simulator.BattleUnit building )
	{
		GameObject go = BattleRoomViewer.Instance.GetUnit( building.ID ).get_obj().baseGO;
		AttackJobTests.Tap( go.transform.position + go.GetComponent<BoxCollider>().center );
	}

	/// <summary>
	/// The player's palace tapped; its swordsman button held shows the swordsman's title and
	/// explanation with its make time (PvP 832) before it is let go; the battle dialog's
	/// general button pressed, until the general is made.
	/// </summary>
	static void MakeAGeneral( AttackMainPvPDlg dlg, Simulator.BattlePlayer me )
	{
		TapBuilding( me.playerPalace );
		Assert.Equal( me.playerPalace.ID, NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ID );
		GameObject swordman = dlg._bottomLeftCtrl.GirdList[AttackMainPvPDlg.eGridType.BUILDING].transform.Find( "MakeUnit01" ).gameObject;
		swordman.SendMessage( "OnPress", true );
		Assert.True( PvpJobTests.Run( () => dlg._bottomLeftCtrl.Label_SelectedInfo.text == "A swordsman with sword and shield who fights up close. Made in 10 seconds.", 120 ) );
		Assert.Equal( "Swordsman", dlg._bottomLeftCtrl.Label_SelectedInfoTitle.text );
		swordman.SendMessage( "OnPress", false );
		GameObject general = dlg._bottomLeftCtrl.GirdList[AttackMainPvPDlg.eGridType.BUILDING].transform.Find( "MakeUnit03" ).gameObject;
		general.SendMessage( "OnPress", true );
		general.SendMessage( "OnPress", false );
		Assert.True( PvpJobTests.Run( () => me.GetGeneralList().Count == 1, 600 ) );
	}

	/// <summary>
	/// Entered from the mode choice's PvP side (no territory before it), the build menu's tower
	/// button held shows its title and explanation with its build time (PvP 835); the tower
	/// dragged onto the map stands where the finger lifts, under
	/// construction (GS_PVP_BUILD_REQ, the solo battle's own command); a second one dropped there is refused. A tap on the player's palace
	/// selects it and the battle dialog lists what it makes; its general button makes a general
	/// (GS_PVP_UNIT_CREATE_REQ); the side bar's general dragged from itself to a ground point takes
	/// it as its target and walks (GS_PVP_GENERAL_TARGETING_REQ); the automatic production makes the
	/// general's soldiers.
	/// </summary>
	[Fact]
	public void ATowerIsDraggedFromTheBuildMenuAndThePalacesGeneralMadeSentByADragAndGivenSoldiers()
	{
		PvpJobTests.EnterLobbyFromTheModeChoice();
		StartTheCpuBattle();
		AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" );
		Simulator.BattlePlayer me = SimBattleStage.battleRoom.GetPlayer( NrTSingleton<CUser>.Instance.UID );

		Vector3 spot = me.playerPalace.CenterPos + new Vector3( 0.5f, 0f, 10.5f );
		Transform menu = dlg._bottomLeftCtrl.GirdList[AttackMainPvPDlg.eGridType.DEFAULT].transform;
		Assert.True( PvpJobTests.Run( () => menu.GetChild( 0 ).name == "BuildingPanel_tower", 300 ) );
		menu.GetChild( 0 ).gameObject.SendMessage( "OnPress", true );
		Assert.True( PvpJobTests.Run( () => dlg._bottomLeftCtrl.Label_SelectedInfo.text == "Archers on the tower shoot at the enemies that come near. Built in 20 seconds.", 120 ) );
		Assert.Equal( "Tower", dlg._bottomLeftCtrl.Label_SelectedInfoTitle.text );
		menu.GetChild( 0 ).gameObject.SendMessage( "OnPress", false );
		Drag( menu.GetChild( 0 ).gameObject, spot + new Vector3( 0f, 0f, 2f ), spot );
		Simulator.BattleUnit tower = null;
		Assert.True( PvpJobTests.Run( () => ( tower = me.GetBuildingList().Find( b => b.Kind == 998 ) ) != null, 300 ) );
		Assert.Equal( new Vector3( Mathf.Floor( spot.x ) - 1f, 0f, Mathf.Floor( spot.z ) - 1f ), tower.Pos );
		Assert.Equal( Simulator.BattleUnit.eState.Buildup, tower.State );
		// A second tower dropped on the first one's cell is refused with its message.
		Assert.Equal( "You cannot build there.", TerritoryTrainTests.SystemMessage( () => Drag( menu.GetChild( 0 ).gameObject, spot + new Vector3( 0f, 0f, 2f ), spot ) ) );
		Assert.Single( me.GetBuildingList().FindAll( b => b.Kind == 998 ) );
		// One on a free cell while the first builds is refused with its own.
		Drag( menu.GetChild( 0 ).gameObject, spot + new Vector3( 6f, 0f, -6f ), spot + new Vector3( 6f, 0f, -8f ) );
		Assert.True( PvpJobTests.Run( () => SocialJobTests.SystemMessageLabel().text == "You cannot build more buildings at the same time.", 30 ) );

		MakeAGeneral( dlg, me );
		// The banner names the general that entered (its row's name key, PvP text 1).
		Assert.True( PvpJobTests.Run( () => SocialJobTests.SystemMessageLabel().text == "General has entered the battle.", 300 ) );
		Simulator.BattleUnit general = me.GetGeneralList()[0];
		Assert.Equal( GameDef.KIND_GENERAL001, general.Kind );
		Vector3 from = general.CenterPos;
		Vector3 to = from + new Vector3( 5f, 0f, 6f );
		Drag( dlg._topRightCtrl.Gird_GeneralControl.transform.GetChild( 1 ).gameObject, from, to );
		Assert.True( PvpJobTests.Run( () => Vector3.Distance( general.lastTargetingPosition, to ) < 0.01f, 60 ) );
		Assert.Equal( Simulator.BattleUnit.eState.Move, general.State );

		dlg._bottomLeftCtrl.Button_AutoMake.SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => general.generalSoldiers.Count > 0, 900 ) );
		Assert.Equal( GameDef.KIND_GENERAL001, SimBattleStage.battleRoom.GetPlayer( -4 ).GetGeneralList()[0].Kind );
	}

	/// <summary>
	/// A finger put on the map at the first world point, a control pressed under it (as UICamera
	/// sends its click), the finger moved over the other points and lifted, as the device reports
	/// it: each touch held for two of the Player's frames, whether the battle has run a frame or not.
	/// </summary>
	internal static void Drag( GameObject control, params Vector3[] world )
	{
		foreach ( Vector3 point in world )
		{
			Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint( point );
			Input.Hold( new Vector2( screen.x, screen.y ) );
			PvpJobTests.Run( () => false, 1 );
			if ( point == world[0] )
				control.SendMessage( "OnClick" );
			PvpJobTests.Run( () => false, 1 );
		}
		Input.Lift();
		PvpJobTests.Run( () => false, 2 );
	}

	/// <summary> Frames until the battle's result shows. </summary>
	internal static PVP_BattleResultDlg TheResult( int frames )
	{
		PVP_BattleResultDlg result = null;
		Assert.True( PvpJobTests.Run( () => ( result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>( "PVP_BattleResult6" ) ) != null && result.Visible, frames ) );
		return result;
	}

	/// <summary>
	/// The battle dialog's finish button asks with words (PvP 115 under "Leave the battle"), and,
	/// answered yes, ends the battle: its result goes to the
	/// stand-in (GS_PVP_PLUNDER_RESULT_SET_REQ), whose answer shows the result; the result's OK
	/// shows the summary with the room's player, naming the room's map and its free battle, and the summary's OK returns to the lobby.
	/// </summary>
	[Fact]
	public void TheFinishButtonEndsTheBattleItsResultShowsAndItsOkReturnsToTheLobby()
	{
		PvpJobTests.EnterLobby();
		StartTheCpuBattle();
		PvpJobTests.Press( UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" ), "Button_finishbattle" );
		Assert.Equal( "Leave the battle", TerritoryMenuJobTests.Box.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "Leave the battle now? It ends here for you.", TerritoryMenuJobTests.Box.GetControl<UILabel>( "Label_Contents" ).text );
		TerritoryMenuJobTests.Yes();
		PVP_BattleResultDlg result = TheResult( 300 );
		Assert.Equal( (byte)SimBattleStage.battleRoom.winTeam, NrTSingleton<CPvproom>.Instance.WinnerTeamID );

		PvpJobTests.Press( result, "Button_OK" );
		PVP_BattleResultAllDlg summary = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "PVP_BattleResultAll" );
		Assert.True( summary.Visible );
		Assert.True( PvpMenuJobTests.Shows( summary, "Label_Name", "tester" ) );
		Assert.StartsWith( "The plain\n자유전투\n", summary.GetControl<UILabel>( "Label_RoomInfo" ).text );
		PvpJobTests.Press( summary, "Btn_Ok" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
	}

	/// <summary>
	/// The lobby's battle record lists the server's record (PlunderID 7 of 20261213); its detail's
	/// replay button fetches the server's replay of it from RePlayDownURL (RTS/20261213/replay_7.zip)
	/// and plays it in PVP_SimReplayStage to the battle's end, won by the record's winning team.
	/// </summary>
	[Fact]
	public void TheServersRecordReplaysItInThePvPReplayStageToItsEnd()
	{
		PvpJobTests.EnterLobby();
		NBuildSettings.Instance.GetApplier<BS_ProjectTT>().RePlayDownURL = StandInServers.ReplayUrl;
		PvpJobTests.Press( PvpJobTests.Lobby(), "Button_BattleRecord" );
		PVP_BattleRecordDlg records = UIFormManager.Instance.FindUIForm<PVP_BattleRecordDlg>( "PVP_BattleRecord_New" );
		UIButtonEx detail = null;
		Assert.True( PvpJobTests.Run( () => ( detail = Array.Find( records.UIObject.GetComponentsInChildren<UIButtonEx>(), button => button.name == "Btn_Detail" && button.data != null && ( (PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO)button.data ).PlunderID == 7 ) ) != null, 300 ) );
		detail.SendMessage( "OnClick" );
		UIFormManager.Instance.FindUIForm<PVP_BattleRecordDetailDlg>( "PVP_BattleRecord_Detail_New" ).GetControl<UIButtonEx>( "Btn_Replay" ).SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => Scene.CurScene == Scene.Type.REPLAY && SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.IsEndGame, 7000 ) );
		Assert.Equal( ( (PROTOCOL.COMMON.PVP_BATTLE_RECORD_INFO)detail.data ).WinTeamID, SimBattleStage.battleRoom.winTeam );
	}
}
