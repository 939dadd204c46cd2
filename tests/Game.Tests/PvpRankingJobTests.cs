using System;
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

	/// <summary>
	/// The ranking choice opens the ranking start, whose match button (GS_PVP_RANKINGBATTLE_REQ) is
	/// answered by the match with the CPU, the battle start and, after the move's completion, the
	/// battle's players; the battle runs on the stand-in's key frames, the palace's general button
	/// makes a general through them (not solo, the client applies only the echoed
	/// GS_PVP_UNIT_CREATE_NFY); the finish button ends the battle at
	/// the stand-in's end frame, its result shows and returns to the lobby.
	/// </summary>
	[Fact]
	public void TheRankingBattleIsMatchedPlayedOnTheStandInsKeyFramesToItsResultAndTheLobby()
	{
		PvpJobTests.EnterLobby();
		PvpJobTests.Press( PvpJobTests.Lobby(), "PVP_MainUI_SelectRanking" );
		PVP_RankingStartDlg start = null;
		Assert.True( PvpJobTests.Run( () => ( start = UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>( "pvp_rankingstart" ) ) != null && start.Visible, 120 ) );
		PvpJobTests.Press( start, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 1500 ) );
		Assert.Equal( "pvp_battle", GlobalFunc.battle_mode );
		Simulator.SimBattleRoom battle = SimBattleStage.battleRoom;
		Assert.False( battle.IsSoloPlay );
		Simulator.BattlePlayer me = battle.GetPlayer( NrTSingleton<CUser>.Instance.UID );

		AttackMainPvPDlg dlg = UIFormManager.Instance.FindUIForm<AttackMainPvPDlg>( "AttackMain_PVP10" );
		PvpBattleJobTests.TapBuilding( me.playerPalace );
		GameObject general = dlg._bottomLeftCtrl.GirdList[AttackMainPvPDlg.eGridType.BUILDING].transform.Find( "MakeUnit03" ).gameObject;
		general.SendMessage( "OnPress", true );
		general.SendMessage( "OnPress", false );
		Assert.True( PvpJobTests.Run( () => me.GetGeneralList().Count == 1, 6000 ) );

		PvpJobTests.Press( dlg, "Button_finishbattle" );
		TerritoryMenuJobTests.Yes();
		PVP_BattleResultDlg result = null;
		Assert.True( PvpJobTests.Run( () => ( result = UIFormManager.Instance.FindUIForm<PVP_BattleResultDlg>( "PVP_BattleResult6" ) ) != null && result.Visible, 600 ) );
		PvpJobTests.Press( result, "Button_OK" );
		PvpJobTests.Press( UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>( "PVP_BattleResultAll" ), "Btn_Ok" );
		Assert.True( PvpJobTests.Run( () => PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible, 600 ) );
	}
}
