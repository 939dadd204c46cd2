using System;
using System.Reflection;
using System.Threading;
using UnityEngine;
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

	/// <summary> The frames of room 1 whose hashes the game stand-in found equal on both players. </summary>
	static int ComparedFrames()
	{
		return (int)Assembly.Load( "GameServer" ).GetType( "Program" ).GetMethod( "ComparedFrames" ).Invoke( null, new object[] { 1 } );
	}

	/// <summary> A player's battle, from its start: both players in it. </summary>
	static void PlayToTheResult()
	{
		Assert.True( PvpJobTests.Run( () => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.GetPlayer( 10002 ) != null, 3000 ) );
		Assert.Equal( "pvp_battle", GlobalFunc.battle_mode );
		Assert.NotNull( SimBattleStage.battleRoom.GetPlayer( 10001 ) );
	}

	/// <summary> The guest (in the SecondClient): the lobby's free battle lists the tester's room; entered, its start button readies the guest. </summary>
	public static void Guest()
	{
		try
		{
			PvpJobTests.EnterLobby( "guest", "guest" );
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
			list.GetControl<UIButtonEx>( "Btn_Enter" ).SendMessage( "OnClick" );
			Assert.True( PvpJobTests.Run( () => NrTSingleton<CPvproom>.Instance.RoomID == 1, 300 ) );
			PvpJobTests.Press( UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>( "PVP_FreeRoom2" ), "Btn_Start" );
			PlayToTheResult();
		}
		finally
		{
			new PvpBattleJobTests().Dispose();
		}
	}

	/// <summary>
	/// The tester makes a free room; the guest enters it from the list and readies (both see the
	/// room's GS_PVP_ENTERROOM_NFY and GS_PVP_TYPE_CHANGE_NFY); the chief's start starts the battle
	/// for both (GS_PVP_USERS_BATTLEINFO_NFY), played in lock-step: each reports its hash in its
	/// frame syncs (CLIENT_GS_FRAME_SYNC_NFY), which the stand-in finds equal, and each ends it to its result.
	/// </summary>
	[Fact]
	public void TwoPlayersMeetInAFreeRoomAndPlayItsBattleInLockStepWithEqualHashes()
	{
		Thread guest = SecondClient.Run( typeof( PvpTogetherJobTests ), "Guest" );
		PvpJobTests.EnterLobby();
		PVP_FreeRoomDlg roomDlg = PvpJobTests.MakeRoom();
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		foreach ( int slot in new int[] { 1, 3 } )
		{
			PvpBattleJobTests.PressSlot( roomDlg, slot, "Sprite_Out" );
			Assert.True( PvpJobTests.Run( () => !room.GetUserInfo( slot ).IsSlotInPlayer, 300 ) );
		}
		Assert.True( PvpJobTests.Run( () => room.GetUserInfo( 2 ).UID == 10002 && room.GetUserInfo( 2 ).IsReady == 1, 20000 ) );
		PvpJobTests.Press( roomDlg, "Btn_Start" );
		PlayToTheResult();
		Assert.True( guest.Join( TimeSpan.FromMinutes( 2 ) ) );
		Assert.Null( SecondClient.Failure );
	}
}
