using System;
using System.Collections.Generic;
using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's ranking battle: matched against the CPU, played as a networked battle whose
/// simulator advances on the game stand-in's key frames (GS_CLIENT_PVP_FRAME_SYNC_NFY), which carry
/// the player's commands back as their notices.
/// </summary>
[Collection( "Stages" )]
public class PvpRankingJobTests : IDisposable
{
	/// <summary> The login's state, and the battle's scene and dialogs, are not left to the next test. </summary>
	public void Dispose()
	{
		new PvpBattleJobTests().Dispose();
	}

	/// <summary> From the lobby, the ranking choice opens the ranking start (each general pressed first, if asked), whose match button is pressed. </summary>
	static void PressTheRankingStartsMatch( bool eachGeneralFirst = false )
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "PVP_MainUI_SelectRanking" );
		PVP_RankingStartDlg start = null;
		Assert.True( PvpJobTests.Run( () => ( start = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>( "pvp_rankingstart" ) ) != null && start.Visible, 120 ) );
		if ( eachGeneralFirst )
			PressEachGeneral( start );
		PvpJobTests.Press( start, "Btn_Start" );
	}

	/// <summary>
	/// Each of the stand-in's six generals pressed in a general select shows its own name, skill,
	/// nation and explanation (its make-unit row, pvpunit.txt, and its texts).
	/// </summary>
	static void PressEachGeneral( PVP_RankingStartDlg choice )
	{
		string[] names = { "Ondal", "Yuri", "Yeolgi", "Eulji Mundeok", "Muhyul", "Gwanggaeto" };
		string[] explains = { "A general of humble birth who rides out against the raiders of the north.", "A king who moved his capital and leads his own guard.", "A young officer who carries word through the enemy lines.", "A general who draws the invaders deep and breaks them at the river.", "A king who leads his army to take the neighbouring lands.", "A great king who widens the kingdom's borders." };
		for ( int i = 0; i < names.Length; i++ )
		{
			PvpJobTests.Press( choice, "General0" + ( i + 1 ) );
			Assert.True( PvpMenuJobTests.Shows( choice, "Label_UnitName", names[i] ) );
			Assert.True( PvpMenuJobTests.Shows( choice, "Label_Text", "Command" ) );
			Assert.True( PvpMenuJobTests.Shows( choice, "Label_NationName", "Goguryeo" ) );
			Assert.True( PvpMenuJobTests.Shows( choice, "Label_Explain", explains[i] ) );
		}
	}

	/// <summary>
	/// The ranking start's generals, each pressed, show their own texts; its match button
	/// (GS_PVP_RANKINGBATTLE_REQ) opens the waiting dialog while
	/// the stand-in holds the match back; its cancel (the request's byCancel) is answered by the
	/// cancel, and the lobby stays, with no battle after the match's time.
	/// </summary>
	[Fact]
	public void TheRankingBattlesWaitIsCancelledBackToTheLobby()
	{
		PressTheRankingStartsMatch( true );
		PVP_WaitingRankingBattleDlg waiting = null;
		Assert.True( PvpJobTests.Run( () => ( waiting = UIFormManager.Instance.FindUIForm<PVP_WaitingRankingBattleDlg>( "PVP_WaitingRankingBattle" ) ) != null && waiting.Visible, 300 ) );
		PvpJobTests.Press( waiting, "Btn_RoomMake" );
		Assert.False( waiting.Visible );
		Thread.Sleep( 3000 );
		PvpJobTests.Run( () => false, 100 );
		Assert.NotEqual( 3, NrTSingleton<CPvproom>.Instance.RoomID );
		Assert.Equal( Scene.Type.PVP, Scene.CurScene );
		Assert.True( PvpJobTests.Lobby().Visible );
	}

	/// <summary>
	/// The build list's tower dragged by the finger beside the player's palace, while the battle
	/// waits for its key frame (as the finger mostly comes), stands there (GS_PVP_BUILD_REQ, its
	/// GS_PVP_BUILD_NFY echoed in a key frame).
	/// </summary>
	internal static void DragATowerBesideThePalace( AttackMainPvPDlg dlg, Simulator.BattlePlayer me )
	{
		int buildings = me.GetBuildingList().Count;
		Vector3 site = me.playerPalace.Pos + new Vector3( 5f, 0f, 2f );
		// (A battle behind its key frames on a busy machine waits for none.)
		PvpJobTests.Run( () => SimBattleStage.simulator.isWaitKeyFrame, 300 );
		PvpBattleJobTests.Drag( dlg._bottomLeftCtrl.GirdList[AttackMainPvPDlg.eGridType.DEFAULT].transform.Find( "BuildingPanel_tower" ).gameObject, site + new Vector3( 0f, 0f, 2f ), site );
		Assert.True( PvpJobTests.Run( () => me.GetBuildingList().Count == buildings + 1, 300 ) );
		Assert.Equal( 998, me.GetBuildingList()[buildings].Kind );
		// Where the finger lifted (the tower's corner cell).
		Assert.Equal( site - new Vector3( 1f, 0f, 1f ), me.GetBuildingList()[buildings].Pos );
	}

	/// <summary>
	/// The ranking choice opens the ranking start, whose match button (GS_PVP_RANKINGBATTLE_REQ) is
	/// answered by the match with the CPU, the battle start and, after the move's completion, the
	/// battle's players; the battle runs on the stand-in's key frames, all through which (not solo,
	/// the client applies only the echoed notices) the build list's tower, pressed and dropped by
	/// the finger beside the palace, stands there (GS_PVP_BUILD_NFY) and, once finished, with its two
	/// archers (no "UnitInfo is null" logged), the palace's general button
	/// makes a general (GS_PVP_UNIT_CREATE_NFY), and its portrait, pressed, then a tap on the CPU's
	/// palace, sends it there (GS_PVP_GENERAL_TARGETING_NFY). The general falls to the CPU's side,
	/// whose attacks break the player's palace (about two minutes at the key frames' real pace):
	/// the CPU's team wins, the result shows the defeat, its summary the ranking battle's name and parts (the
	/// placement count, this battle the first of five, and the ranking's rows), then the first placement's
	/// notice, and returns to the lobby.
	/// </summary>
	[Fact]
	public void TheRankingBattleIsMatchedPlayedOnTheStandInsKeyFramesToItsResultAndTheLobby()
	{
		PressTheRankingStartsMatch();
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 1500 ) );
		Assert.Equal( "pvp_battle", GlobalFunc.battle_mode );
		Simulator.SimBattleRoom battle = SimBattleStage.battleRoom;
		Assert.False( battle.IsSoloPlay );
		Simulator.BattlePlayer me = battle.GetPlayer( NrTSingleton<CUser>.Instance.UID );
		List<string> missing = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( text.StartsWith( "UnitInfo is null" ) ) lock ( missing ) missing.Add( text ); } );

		AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" );
		// The top bar's countdown (from the PvP play time, which a use map's battle raises for the process) falls while the battle runs.
		UILabel countDown = dlg.GetControl<UILabel>( "Label_CountDown" );
		string start = countDown.text;
		Assert.StartsWith( (int)GameDef.PLAYTIME_SEC_PVP / 60 + "분 ", start );
		Assert.True( PvpJobTests.Run( () => string.CompareOrdinal( countDown.text, start ) < 0, 3000 ) );
		DragATowerBesideThePalace( dlg, me );

		PvpBattleJobTests.TapBuilding( me.playerPalace );
		GameObject general = dlg._bottomLeftCtrl.GirdList[AttackMainPvPDlg.eGridType.BUILDING].transform.Find( "MakeUnit03" ).gameObject;
		general.SendMessage( "OnPress", true );
		general.SendMessage( "OnPress", false );
		Assert.True( PvpJobTests.Run( () => me.GetGeneralList().Count == 1, 6000 ) );

		Simulator.BattleUnit leader = me.GetGeneralList()[0];
		Vector3 target = battle.GetPlayer( -2 ).playerPalace.CenterPos;
		float far = Vector3.Distance( leader.Pos, target );
		dlg._topRightCtrl.Gird_GeneralControl.transform.Find( "General01" ).gameObject.SendMessage( "OnClick" );
		AttackJobTests.Tap( target );
		Assert.True( PvpJobTests.Run( () => Vector3.Distance( leader.Pos, target ) < far - 2f, 900 ) );
		Assert.Equal( target.x, leader.targetingPosition.x, 2 );
		Assert.Equal( target.z, leader.targetingPosition.z, 2 );

		// The tower, once finished, stands with its two archers (their PvP unit rows, kind 1023).
		Simulator.BattleUnit tower = me.GetBuildingList().Find( b => b.Kind == 998 );
		bool archers = false;
		PVP_BattleResultDlg result = null;
		Assert.True( PvpJobTests.Run( () => ( archers |= me.UnitList.FindAll( u => u.Kind == 1023 && u.hostTarget == tower ).Count == 2 ) && ( result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>( "PVP_BattleResult6" ) ) != null && result.Visible, 60000 ) );
		Application.RegisterLogCallback( null );
		Assert.Empty( missing );
		Assert.Equal( 0, me.playerPalace.HP );
		Assert.Equal( 2, NrTSingleton<CPvproom>.Instance.WinnerTeamID );
		Assert.True( NkUtil.GetChild( result.UIObject.transform, "Sprite_Defeat" ).gameObject.activeSelf );
		Assert.False( NkUtil.GetChild( result.UIObject.transform, "Sprite_Victory" ).gameObject.activeSelf );
		PvpJobTests.Press( result, "Button_OK" );
		PVP_BattleResultAllDlg summary = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "PVP_BattleResultAll" );
		Assert.StartsWith( "The plain\n랭킹전투\n", summary.GetControl<UILabel>( "Label_RoomInfo" ).text );
		Assert.True( PvpMenuJobTests.Shows( summary, "Label_RoominfoText", "Placement battles 1/5" ) );
		Assert.Contains( summary.UIObject.GetComponentsInChildren<UILabel>(), shown => shown.name == "Label_Name" && shown.text == "tester" && shown.transform.parent.name == "PVP_MemberResult_Ranking00" );
		PVP_BattleResultLevelUpDlg notice = null;
		Assert.True( PvpJobTests.Run( () => ( notice = UIFormManager.Instance.FindUIForm<PVP_BattleResultLevelUpDlg>( "PVP_BattleResultNoticeLvUp" ) ) != null && notice.Visible, 100 ) );
		Assert.True( PvpMenuJobTests.Shows( notice, "Label_Notice", "Grade not yet set" ) );
		PvpJobTests.Press( notice, "Button_OK" );
		PvpJobTests.Press( summary, "Btn_Ok" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
	}
}
