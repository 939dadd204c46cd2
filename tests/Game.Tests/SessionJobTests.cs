using System;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using Xunit;

/// <summary>
/// The session's jobs as the program runs them (PlatformJobTests' start: the Player logged in as
/// the stand-in's account on a data folder patched before): a lost link, restart, the GM list.
/// </summary>
[Collection( "Stages" )]
public class SessionJobTests : IDisposable
{
	/// <summary>
	/// The started program goes with the test as the login's does (its link, territory and tables),
	/// with its scene and its master level.
	/// </summary>
	public void Dispose()
	{
		new LoginJobTests().Dispose();
		// Restart, logout and the lost link's box leave the next login a relogin, which skips the patch.
		NrTSingleton<LoginStageWorker>.Instance.SetRelogin( false );
		NrTSingleton<LoginStageWorker>.Instance.SetLogOut( false );
		NrTSingleton<CUser>.Instance.MasterLevel = 0;
		GlobalFunc.battle_mode = string.Empty;
		GoogleIAB.Paid = false;
		EngineLoop.Reset();
		MonoPatch.patch_completed = false;
	}

	/// <summary>
	/// In the territory, as the login leaves it, logged in as the stand-in's account: tester, or gm
	/// (master level 100, the GM button's) or demo (99, the restart's) with its master level.
	/// </summary>
	static void EnterTerritory( string account = "tester", int masterLevel = 0 )
	{
		PlatformJobTests.Start( 150, new List<string>(), account, account == "tester" ? "1111" : account );
		Assert.Equal( masterLevel, NrTSingleton<CUser>.Instance.MasterLevel );
		StageSystem.ReserveMoveStage( new TerritoryStage() );
		PlatformJobTests.Run( 30 );
	}

	/// <summary>
	/// A link dropped in the territory while the game server is away: after three tries the box
	/// asks to go on, and the game waits for it though the server is back; its Yes reconnects, the
	/// stand-in takes the relogin (GS_RELOGIN_REQ -> GS_RELOGIN_ACK), the box and the spinner go
	/// and the territory goes on.
	/// </summary>
	[Fact]
	public void ALinkDroppedInTheTerritoryIsLoggedInAgainAfterTheAskingBoxAndTheTerritoryGoesOn()
	{
		EnterTerritory();
		PROTOCOL.BaseNet_Game net = PROTOCOL.BaseNet_Game.GetInstance();
		// The server away: the link's address answers no more.
		System.Net.Sockets.TcpListener away = new System.Net.Sockets.TcpListener( System.Net.IPAddress.Loopback, 0 );
		away.Start();
		int awayPort = ( (System.Net.IPEndPoint)away.LocalEndpoint ).Port;
		away.Stop();
		Assert.False( net.ConnectGameServer( "127.0.0.1", awayPort ) );

		MessageBoxDlg box = UIFormManager.Instance.GetUIForm<MessageBoxDlg>( "CommonPanelOneButton_New" );
		for ( int frame = 0; frame < 2000 && !box.Visible; frame++ )
		{
			PlatformJobTests.Run( 1 );
		}
		Assert.Equal( NTextManager.Instance.GetText( "SystemLogin", 39 ), box.GetControl<UILabel>( "Label_Title" ).text );
		// The server back at the address: the game waits for the box's answer.
		Assert.True( net.ConnectGameServer( "127.0.0.1", StandInServers.GamePort ) );
		net.Disconnect();
		PlatformJobTests.Run( 300 );
		Assert.Null( net.GetSocket() );

		box.GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		PlatformJobTests.Run( 600 );

		Assert.NotNull( net.GetSocket() );
		Assert.False( box.Visible );
		Assert.False( UIFormManager.Instance.GetUIForm<LoadingAniDlg>( "LoadingSpin_New" ).Visible );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	/// <summary>
	/// A link dropped in the territory while the game server is there: the game connects again and
	/// waits for the server's new key (GS_ENCRYPTKEY_NFY) before its relogin, which the stand-in
	/// takes, and the territory goes on.
	/// </summary>
	[Fact]
	public void ALinkDroppedInTheTerritoryWaitsForTheNewKeyBeforeItsRelogin()
	{
		EnterTerritory();
		PROTOCOL.BaseNet_Game net = PROTOCOL.BaseNet_Game.GetInstance();
		net.Disconnect();
		for ( int frame = 0; frame < 2000 && net.GetSocket() == null; frame++ )
		{
			PlatformJobTests.Run( 1 );
		}
		Assert.True( NrTSingleton<CAutoRelogin>.Instance.IsWaitingEncryptKey() );

		PlatformJobTests.Run( 300 );
		Assert.False( NrTSingleton<CAutoRelogin>.Instance.IsWaitingEncryptKey() );
		Assert.False( UIFormManager.Instance.GetUIForm<LoadingAniDlg>( "LoadingSpin_New" ).Visible );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	/// <summary>
	/// The main screen's restart (the demo account's, master level 99) -> its box's Yes -> GS_USER_RESTART_REQ
	/// -> GS_USER_RESTART_ACK: back to the login, asking for the id again.
	/// </summary>
	[Fact]
	public void RestartFromTheMainScreenReturnsToTheLogin()
	{
		EnterTerritory( "demo", 99 );

		MainDlg main = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" );
		NkUtil.GetChild( main.UIObject.transform, "Button_Restart" ).gameObject.SendMessage( "OnClick" );
		UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanel_New" ).GetControl<UIButton>( "Button_Yes" ).SendMessage( "OnClick" );
		PlatformJobTests.Run( 30 );

		Assert.Equal( Scene.Type.LOGIN, Scene.CurScene );
		Assert.Equal( string.Empty, PlayerPrefs.GetString( "AuthKey" ) );
	}

	/// <summary>
	/// The GM account's GM button -> the GM list -> (after a replay code without '_', Event7, which
	/// stops no later press) a quest's pass (Event6) and reset (Event12) -> GS_GM_QUEST_PASS_REQ /
	/// GS_GM_QUEST_RESET_REQ -> the stand-in's GS_QUEST_INFO_NFY: the quest (the tutorial's second)
	/// done, then not.
	/// </summary>
	[Fact]
	public void TheGMListPassesAQuestAndResetsIt()
	{
		EnterTerritory( "gm", 100 );
		QuestManager quests = NrTSingleton<QuestManager>.Instance;

		UIFormManager.Instance.FindUIForm<GMButtonDlg>( "GMButton" ).GetControl<UIButton>( "Button_GM" ).SendMessage( "OnClick" );
		GMListDlg list = UIFormManager.Instance.FindUIForm<GMListDlg>( "GMList" );
		// A replay code without its '_' throws (logged, as the device logs it); the next presses work.
		NkUtil.GetChild( NkUtil.GetChild( list.UIObject.transform, "Button_Event7" ), "Input_Num" ).GetComponent<UIInput>().value = "7";
		list.GetControl<UIButtonEx>( "Button_Event7" ).SendMessage( "OnClick" );
		NkUtil.GetChild( NkUtil.GetChild( list.UIObject.transform, "Button_Event6" ), "Input_quest" ).GetComponent<UIInput>().value = "000.00.002";
		list.GetControl<UIButtonEx>( "Button_Event6" ).SendMessage( "OnClick" );
		PlatformJobTests.Run( 30 );
		Assert.True( quests.IsComplete( "000.00.002" ) );

		UIFormManager.Instance.FindUIForm<GMButtonDlg>( "GMButton" ).GetControl<UIButton>( "Button_GM" ).SendMessage( "OnClick" );
		NkUtil.GetChild( NkUtil.GetChild( list.UIObject.transform, "Button_Event12" ), "Input_quest" ).GetComponent<UIInput>().value = "000.00.002";
		list.GetControl<UIButtonEx>( "Button_Event12" ).SendMessage( "OnClick" );
		PlatformJobTests.Run( 30 );
		Assert.False( quests.IsComplete( "000.00.002" ) );
	}

	/// <summary>
	/// The GM account's GM list: its quick make (Event20) fills the army, its quick cash (Event2)
	/// adds to the cash.
	/// </summary>
	[Fact]
	public void TheGMListsQuickMakeFillsTheArmyAndItsQuickCashAddsToTheCash()
	{
		EnterTerritory( "gm", 100 );
		int cash = NrTSingleton<CUser>.Instance.Cash;
		UIForm gm = UIFormManager.Instance.FindUIForm<GMButtonDlg>( "GMButton" );
		TerritoryMenuJobTests.Press( gm, "Button_GM" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<GMListDlg>( "GMList" ), "Button_Event20" );
		Assert.Equal( 20, NrTSingleton<CTerritory>.Instance.GetUnitCount( 1004 ) );

		TerritoryMenuJobTests.Press( gm, "Button_GM" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<GMListDlg>( "GMList" ), "Button_Event2" );
		Assert.Equal( cash + 1000, NrTSingleton<CUser>.Instance.Cash );
	}

	/// <summary>
	/// The GM list's PvP test battle (Event15): its four CPUs, played by the cpuai's performanceAi
	/// script, enter the battle on its map (83: its ground, tile files, palaces and PvP map row,
	/// whose minimap loads), which runs with no exception logged.
	/// </summary>
	[Fact]
	public void TheGMListsPvpTestBattleEntersItsFourCpus()
	{
		EnterTerritory( "gm", 100 );

		UIFormManager.Instance.FindUIForm<GMButtonDlg>( "GMButton" ).GetControl<UIButton>( "Button_GM" ).SendMessage( "OnClick" );
		Assert.Empty( AttackJobTests.Errors( () =>
		{
			UIFormManager.Instance.FindUIForm<GMListDlg>( "GMList" ).GetControl<UIButtonEx>( "Button_Event15" ).SendMessage( "OnClick" );
			Assert.True( PvpJobTests.Run( () => SimBattleStage.simulator != null && SimBattleStage.simulator.curSimFrame > 30, 600 ) );
		} ) );
		Assert.NotNull( SimBattleStage.battleRoom.GetPlayer( -5 ) );
		Assert.Equal( "pvp_test", GlobalFunc.battle_mode );
	}

	/// <summary>
	/// The GM list's siege performance replay (Event29): the data's replay (ndt/replay, patched in
	/// under its name's MD5) plays in SimReplayStage to its end.
	/// </summary>
	[Fact]
	public void TheGMListsSiegePerformanceReplayPlaysToItsEnd()
	{
		EnterTerritory( "gm", 100 );
		Simulator.SimBattleRoom before = SimBattleStage.battleRoom;

		UIFormManager.Instance.FindUIForm<GMButtonDlg>( "GMButton" ).GetControl<UIButton>( "Button_GM" ).SendMessage( "OnClick" );
		UIFormManager.Instance.FindUIForm<GMListDlg>( "GMList" ).GetControl<UIButtonEx>( "Button_Event29" ).SendMessage( "OnClick" );
		for ( int frame = 0; frame < 7000 && !( SimBattleStage.battleRoom != null && SimBattleStage.battleRoom != before && SimBattleStage.battleRoom.IsEndGame ); frame++ )
		{
			EngineLoop.Step();
		}

		Assert.NotSame( before, SimBattleStage.battleRoom );
		Assert.True( SimBattleStage.battleRoom.IsEndGame );
	}

	/// <summary>
	/// The game settings' high quality -> QualityManager.ChagneQualityType -> QualitySettingStage
	/// loads the tier's packages (none here) and goes back to the territory; the choice is kept.
	/// </summary>
	[Fact]
	public void AQualityChosenInTheGameSettingsEntersItsStageReturnsAndIsKept()
	{
		EnterTerritory();
		QualityManager.eQualityType before = QualityManager.Instance.GetQualityType();

		OpenGameSettings().GetControl<UIButtonEx>( "Button_Quality2" ).SendMessage( "OnClick" );
		bool entered = false;
		for ( int frame = 0; frame < 600 && !( entered && Scene.CurScene == Scene.Type.TERRITORY ); frame++ )
		{
			PlatformJobTests.Run( 1 );
			// The quality stage stands as the PvP scene.
			entered |= Scene.CurScene == Scene.Type.PVP;
		}

		Assert.True( entered );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		Assert.Equal( QualityManager.eQualityType.QT_HIGH, QualityManager.Instance.GetQualityType() );
		Assert.Equal( 2, PlayerPrefs.GetInt( "QualitySetting" ) );
		QualityManager.Instance.SetQualityType( before );
		NrTSingleton<GameSetting>.Instance.set_quality( before );
	}

	/// <summary>
	/// The main screen's rice -> the shop's treasure tab -> the game server's billing item (its
	/// GS_BILLING_INFO_NFY; billing set up with the billing server as the territory loads) -> Yes ->
	/// GS_ITEM_PURCHASE_INFO_GET_REQ -> the billing server, which refuses it unpaid: the game's own
	/// box, and no cash. Paid at the store (the test's call), the same purchase is verified and the
	/// game server's GS_ITEM_PURCHASE_INFO_SET_NFY brings the item's cash.
	/// </summary>
	[Fact]
	public void AShopPurchaseReachesTheBillingServerIsRefusedUnpaidAndBringsItsCashPaid()
	{
		EnterTerritory();
		int cash = NrTSingleton<CUser>.Instance.Cash;
		void Buy()
		{
			MainDlg main = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" );
			NkUtil.GetChild( NkUtil.GetChild( main.UIObject.transform, "Resource1" ), "BuyButton" ).gameObject.SendMessage( "OnClick" );
			NkUtil.GetChild( UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" ).UIObject.transform, "Cash0001" ).gameObject.SendMessage( "OnClick" );
			Transform confirm = UIFormManager.Instance.FindUIForm<SpecialPanelCashDlg>( "SpecialPanel_Cash" ).UIObject.transform;
			NkUtil.GetChild( NkUtil.GetChild( confirm, "Button_Type2" ), "Button_Yes" ).gameObject.SendMessage( "OnClick" );
			PlatformJobTests.Run( 30 );
		}

		Buy();
		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButtonL_New" );
		Assert.Equal( NTextManager.Instance.GetText( "Interface", 2104 ), box.GetControl<UILabel>( "Label_Contents" ).text );
		Assert.Equal( cash, NrTSingleton<CUser>.Instance.Cash );

		GoogleIAB.Paid = true;
		Buy();
		Assert.Equal( cash + 1100, NrTSingleton<CUser>.Instance.Cash );
	}

	/// <summary> The main screen's Menu, then its game settings. </summary>
	static GameSetting_NewDlg OpenGameSettings()
	{
		NkUtil.GetChild( UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ).UIObject.transform, "Button_Menu" ).gameObject.SendMessage( "OnClick" );
		NkUtil.GetChild( UIFormManager.Instance.FindUIForm<SubMainDlg>( "Menu" ).UIObject.transform, "Button_GameSetting" ).gameObject.SendMessage( "OnClick" );
		return UIFormManager.Instance.FindUIForm<GameSetting_NewDlg>( "GameSetting_New4" );
	}

	/// <summary>
	/// The Menu's game settings show the player's introduction; their Logout goes back to the login.
	/// </summary>
	[Fact]
	public void TheMenusGameSettingsShowTheIntroductionAndLogoutReturnsToTheLogin()
	{
		EnterTerritory();
		NrTSingleton<CUser>.Instance.Introduction = "hello";

		GameSetting_NewDlg settings = OpenGameSettings();
		Assert.Equal( "hello", settings.GetControl<UILabel>( "Label_Introduction" ).text );
		settings.GetControl<UIButtonEx>( "Button_Logout" ).SendMessage( "OnClick" );
		PlatformJobTests.Run( 30 );

		Assert.Equal( Scene.Type.LOGIN, Scene.CurScene );
	}
}
