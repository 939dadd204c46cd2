using System;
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
	public void Dispose()
	{
		new PvpJobTests().Dispose();
	}

	/// <summary> The lobby's free battle, its quick start's room with a CPU in slot 1, and its start. </summary>
	internal static void StartTheCpuBattle()
	{
		PVP_FreeRoomDlg room = PvpJobTests.MakeRoom();
		Transform slot = NkUtil.GetChild( room.UIObject.transform, "RoomMember2_01" );
		NkUtil.GetChild( NkUtil.GetChild( slot, "Label_Npc" ), "Sprite_Bg" ).gameObject.SendMessage( "OnClick" );
		Assert.True( PvpJobTests.Run( () => NrTSingleton<CPvproom>.Instance.GetUserInfo( 1 ).UID < 0, 300 ) );
		PvpJobTests.Press( room, "Btn_Start" );
		Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.isStartedSim, 1500 ) );
	}

	/// <summary>
	/// The room's start sends GS_PVP_CPUBATTLE_REQ; the answer's player and CPU enter the battle
	/// stage, each with its palace, and the CPU played by its AI (cpuai).
	/// </summary>
	[Fact]
	public void TheFreeRoomsStartWithACpuLoadsTheBattleStage()
	{
		PvpJobTests.EnterLobby();
		StartTheCpuBattle();
		Assert.Equal( Scene.Type.SIMULATOR_BATTLE, Scene.CurScene );
		Assert.Equal( "cpu_battle", GlobalFunc.battle_mode );
		Simulator.SimBattleRoom battle = SimBattleStage.battleRoom;
		Assert.NotNull( battle.GetPlayer( NrTSingleton<CUser>.Instance.UID ) );
		Assert.NotNull( battle.GetPlayer( -2 ).playerPalace );
		Assert.NotNull( battle.GetPlayer( NrTSingleton<CUser>.Instance.UID ).playerPalace );
	}
}
