using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using Xunit;

/// <summary>
/// The login as a new user does it: the Player started against the stand-ins, with the player at
/// the device (--id, --password) agreeing to the terms and logging in on the login panel.
/// </summary>
[Collection( "Stages" )]
public class LoginJobTests : IDisposable
{
	/// <summary>
	/// The stages' other tests start without this login's connection, preload, territory and tables
	/// (each table singleton made anew on next use, as in a new process, with the installation
	/// help that runs once a process), and it without theirs.
	/// </summary>
	public void Dispose()
	{
		typeof( NrTSingleton<LoginStageGameHelp> ).GetField( "instance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
		// The logged-in game's auto relogin would take the closed link for a lost one.
		NrTSingleton<CAutoRelogin>.Instance.SetActivity( false );
		PROTOCOL.BaseNet_Game.GetInstance().Quit();
		PROTOCOL.SendPacket.GetInstance().SetBlockSendPacket( false );
		MonoPatch.preload_completed = false;
		MonoPatch.patch_completed = false;
		NrTSingleton<CTerritory>.Instance.Initialize();
		NrTSingleton<CTerritory>.Instance.AllDataReceived = false;
		// The installation help runs once a process.
		typeof( NrTSingleton<LoginStageGameHelp> ).GetField( "instance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
		// No stage entered nor reserved, as in a new process.
		foreach ( FieldInfo field in typeof( StageSystem ).GetFields( BindingFlags.NonPublic | BindingFlags.Static ) )
		{
			field.SetValue( null, field.FieldType.IsAbstract || field.FieldType.IsValueType ? null : Activator.CreateInstance( field.FieldType ) );
		}
		Scene.CurScene = Scene.Type.NONE;
		// A battle or replay the test ended in keeps its viewer and its RTS mode till the stage's exit, which ends them.
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Release();
		// Every singleton of the game (the tables among them) made anew on next use.
		foreach ( Type type in typeof( DataLoadLoop ).Assembly.GetTypes() )
		{
			if ( type.IsClass && !type.ContainsGenericParameters )
			{
				typeof( NrTSingleton<> ).MakeGenericType( type ).GetField( "instance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			}
		}
	}

	internal static void Start( string id, string password, int frames, string mode = "territory" )
	{
		EngineLoop.Reset();
		// The head-ups that an earlier test's buildings pooled went with its scene.
		typeof( NrTSingleton<HeadUpManager> ).GetField( "instance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
		PROTOCOL.BaseNet_Game.GetInstance().Quit();
		// The client's data folder (where it keeps its replays for the stand-ins' replay server), empty as on a new device.
		string data = StandInServers.DataFolder;
		if ( Directory.Exists( data ) )
		{
			Directory.Delete( data, true );
		}
		// The patch's local root, which the game reads from persistentDataPath once a process.
		DEFINE.PatchDefine.localRoot = data;
		Assert.Equal( 0, Program.Main( new[] { "--frames", frames.ToString(), "--data", data, "--server", StandInServers.RootUrl, "--id", id, "--password", password, "--mode", mode } ) );
	}

	/// <summary>
	/// A first start as in a new process: the other tests' tables gone, the patch to do, and the
	/// installation help, which runs once a process, made anew.
	/// </summary>
	internal static void FirstStart( string id, string password, string mode = "territory", int frames = 400 )
	{
		MonoPatch.patch_completed = false;
		NrTSingleton<CTerritory>.Instance.AllDataReceived = false;
		new LoginJobTests().Dispose();
		Start( id, password, frames, mode );
	}

	/// <summary>
	/// The first start patches the tables, loads them, takes the territory and its buildings that
	/// the game stand-in sends after the table load, and enters the territory chosen on the mode
	/// choice.
	/// </summary>
	[Fact]
	public void TheLoginGoesThroughTheAuthAndGameServersAndThePatchToTheTerritoryWithItsBuildings()
	{
		List<string> log = new List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { lock ( log ) log.Add( text ); } );
		FirstStart( "tester", "1111" );
		Application.RegisterLogCallback( null );

		Assert.True( MonoPatch.patch_completed );
		Assert.Equal( "10001", NrTSingleton<LoginStageWorker>.Instance.GetUserSN() );
		// The installation help played as a guest and gave the logged-in user back.
		Assert.Equal( 10001L, NrTSingleton<CUser>.Instance.UID );
		Assert.Equal( "tester", NrTSingleton<CUser>.Instance.CharName );
		Assert.True( NrTSingleton<CTerritory>.Instance.AllDataReceived );
		Assert.Equal( 15, NrTSingleton<CTerritory>.Instance.GetBuilding( 1L ).kind );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		// The installation help set its battle up on the scene's help map, with its stages.
		Assert.Contains( "[GameHelp] GameHelpData 세팅", log );
		// It started at the prepack's end, once its own tables, the patch's prepack, were installed, before the
		// rest downloaded, and was released at the patch's finish, the rest installed (the log lines that do not
		// depend on the client's log level, which an earlier login in the process may have switched off).
		Func<string, string, int> at = ( call, file ) => log.FindIndex( l => l.StartsWith( call ) && l.Contains( " " + file + " " ) );
		int helpStart = log.IndexOf( "프리팩 데이터 파일 다운 완료" );
		Assert.All( new[] { "ndt/unitinfo.txt", "ndt/text/text_gamehelp.txt", "ndt/gamehelpdata.json" }, table => Assert.InRange( at( "OnStartInstallPack", table ), 0, helpStart ) );
		Assert.InRange( helpStart, 0, at( "OnStartDownloadPack", "ndt/Iteminfo.txt" ) );
		Assert.InRange( log.IndexOf( "[GameHelp] GameHelpData 세팅" ), helpStart, log.IndexOf( "OnFinish - SUCCESS" ) );
		Assert.InRange( log.FindLastIndex( l => l.StartsWith( "OnStartInstallPack" ) ), helpStart, log.IndexOf( "OnFinish - SUCCESS" ) );
		// The territory's dialogs open from their openers: the main menu (the stage), the selected
		// palace's menu and its siege upgrade, the market's menu and its trade, the battlefield notice's
		// rank info (a new player's grade 0), the ranking battle's waiting room going back to the ranking
		// start (its default general 1021), the main menu's events listing the ranking event, whose card
		// opens its detail.
		MainDlg main = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" );
		Assert.True( main.Visible );
		TBuildingObj palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind( 15 ).buildingObj;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding( palace );
		palace.Select();
		Transform siegeUpgrade = NkUtil.GetChild( UIFormManager.Instance.FindUIForm<SelectBuildingDlg>( "SelectBuilding" ).UIObject.transform, "Btn_SiegeUpgrade" );
		Assert.True( siegeUpgrade.gameObject.activeSelf );
		NkUtil.GetChild( siegeUpgrade, "Sprite_BtnFrame" ).gameObject.SendMessage( "OnClick" );
		Assert.True( UIFormManager.Instance.FindUIForm<SiegeUpgradeInfoDlg>( SiegeUpgradeInfoDlg.UI_NAME ).Visible );
		TBuildingObj market = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind( 48 ).buildingObj;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding( market );
		market.Select();
		NkUtil.GetChild( NkUtil.GetChild( UIFormManager.Instance.FindUIForm<SelectBuildingDlg>( "SelectBuilding" ).UIObject.transform, "Btn_Market" ), "Sprite_BtnFrame" ).gameObject.SendMessage( "OnClick" );
		Assert.True( UIFormManager.Instance.FindUIForm<MarketDlg>( MarketDlg.PREFNAME ).Visible );
		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_BATTLEFIELDNOTIFY, null, null, string.Empty, string.Empty );
		UIFormManager.Instance.FindUIForm<RankingBattleFieldNotifyDlg>( "Ranking_BattleFieldNotify_New" ).GetControl<UIButton>( "Button_BattleFieldInfo" ).SendMessage( "OnClick" );
		Assert.True( UIFormManager.Instance.FindUIForm<Siege_RankinfoDlg>( "siege_rankinginfo" ).Visible );
		UIFormManager.Instance.OpenUIForm<PVP_WaitingRankingBattleDlg>( "PVP_WaitingRankingBattle" ).GetControl<UIButtonEx>( "Button_Pre" ).SendMessage( "OnClick" );
		Assert.True( UIFormManager.Instance.FindUIForm<PVP_RankingStartDlg>( "pvp_rankingstart" ).Visible );
		NkUtil.GetChild( main.UIObject.transform, "Button_Event" ).gameObject.SendMessage( "OnClick" );
		EngineLoop.Step();
		Transform card = NkUtil.GetChild( UIFormManager.Instance.FindUIForm<EventDlg>( "Events2" ).UIObject.transform, "EventContentsMenu01" );
		NkUtil.GetChild( NkUtil.GetChild( card, "WeeklyRanking" ), "Button_Join" ).gameObject.SendMessage( "OnClick" );
		Assert.True( UIFormManager.Instance.FindUIForm<RankingEventDetailDlg>( RankingEventDetailDlg.FORM_NAME ).Visible );
		// The game server's quest states after the login ended the tutorial (its two quests done); the main
		// screen's attack button opens the attack choice and the main menu's search the quest map, over the
		// siege quest line (newquest/001).
		Assert.True( NrTSingleton<QuestManager>.Instance.IsComplete( 0, 0, 1 ) );
		NkUtil.GetChild( main.UIObject.transform, "Button_Attack" ).gameObject.SendMessage( "OnClick" );
		Assert.Equal( "The first siege", UIFormManager.Instance.FindUIForm<SelectAttackDlg>( "SelectAttack4" ).GetControl<UILabel>( "Label_ChapterTitle" ).text );
		NkUtil.GetChild( main.UIObject.transform, "Button_Menu" ).gameObject.SendMessage( "OnClick" );
		NkUtil.GetChild( UIFormManager.Instance.FindUIForm<SubMainDlg>( "Menu" ).UIObject.transform, "Button_Search" ).gameObject.SendMessage( "OnClick" );
		Assert.Equal( "<The first siege>", UIFormManager.Instance.FindUIForm<QuestSelectDlg>( "QuestSelect_New7" ).GetControl<UILabel>( "Label_QuestName" ).text );
	}

	/// <summary>
	/// A refused password shows the login's failure box over the server's reason and opens the
	/// id/password window again;
	/// the player types the right one there and enters the territory.
	/// </summary>
	[Fact]
	public void AWrongPasswordIsRefusedWithTheLoginFailedMessageAndTheRightOneThenEntersTheTerritory()
	{
		// The tables load anew, as in a new process.
		Dispose();
		Start( "tester", "wrong", 60 );

		MessageBoxDlg box = UIFormManager.Instance.FindUIForm<MessageBoxDlg>( "CommonPanelOneButtonL_New" );
		Assert.Equal( NTextManager.Instance.GetText( "Systemlogin", "22" ), box.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "The ID or password is wrong.", box.GetControl<UILabel>( "Label_Contents" ).text );
		Assert.Equal( Scene.Type.LOGIN, Scene.CurScene );
		Assert.Equal( string.Empty, NrTSingleton<LoginStageWorker>.Instance.GetAuthKey() );
		Assert.True( UIFormManager.Instance.FindUIForm<LoginDlg>( "LoginPanel_New2" ).GetControl<UIInput>( "InputPW" ).gameObject.activeInHierarchy );

		LoginUser user = new LoginUser { Id = "tester", Password = "1111" };
		for ( int frame = 0; frame < 1000 && Scene.CurScene != Scene.Type.TERRITORY; frame++ )
		{
			EngineLoop.Step();
			user.Tap();
			System.Threading.Thread.Sleep( 5 );
		}
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	/// <summary>
	/// The warehouse's upgrade started in the session (its level 2's two minutes, with the worker
	/// that the palace's extension and the farm leave) keeps the rest of its time after a mail's
	/// minute off, in the second row after the palace's.
	/// </summary>
	[Fact]
	public void AMailsBuildTimeReductionLeavesAnUpgradeStartedInTheSessionTheRestOfItsTime()
	{
		FirstStart( "tester", "1111" );
		TerritoryBuildTests.PressInMenu( 2L, "Btn_Extend" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" ), "Button_Amount2" );
		TerritoryMenuJobTests.ReceiveTheMail( 8L );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<TimeSubtractDlg>( "TimeSubtract" ), "TimeSubtractCondition02", "Btn_TimeSubtract" );

		Assert.InRange( NrTSingleton<CTerritory>.Instance.GetBuilding( 2L ).GetWork().GetCompleteTime() - PublicMethod.time(), 50, 60 );
		// Used once, the mail is gone from the received list.
		Assert.Null( TerritoryMenuJobTests.ReceiveTheMail( 8L ) );
	}

	/// <summary>
	/// The rice store filled from the shop's treasure tab (its full-store item), the farm's collect is
	/// refused with the full store's words (a login of its own: the territory tests' collects and buys need room).
	/// </summary>
	[Fact]
	public void AFarmsCollectWithTheRiceStoreFilledFromTheShopIsRefused()
	{
		FirstStart( "tester", "1111" );
		TerritoryMenuJobTests.Press( TerritoryMenuJobTests.Main, "Button_Market" );
		BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" );
		TerritoryMenuJobTests.Press( shop, "Checkbox_Treasure" );
		NkUtil.GetChild( shop.UIObject.transform, "RiceMAX" ).gameObject.SendMessage( "OnClick" );
		TerritoryMenuJobTests.Frames( 30 );

		Assert.Equal( "The storehouse is full. Upgrade it to collect more.", TerritoryTrainTests.SystemMessage( () => TerritoryBuildTests.PressInMenu( 11L, "Btn_CollectCoin" ) ) );
	}

	/// <summary>
	/// The barracks' swordman button (after its menu's training button) refuses the 21st swordman,
	/// beyond the camps' room (40, 20 taken), with the camps' words: the queue, closed and its change
	/// declined, sends nothing. With the rice left by the warehouse's upgrade (400, twenty swordmen's),
	/// the 21st is refused with the rice's words (the rice asked first) and twenty are sent (a login of
	/// its own: the territory tests' training needs room). The upgrade info's notices: the one
	/// barracks' before, the camp's (no rice, no worker) after.
	/// </summary>
	[Fact]
	public void TheBarracksRefusesAUnitBeyondTheCampsAndOneBeyondTheRice()
	{
		FirstStart( "tester", "1111" );
		CTerritory territory = NrTSingleton<CTerritory>.Instance;
		TerritoryUnitTrainingWorker worker = territory.GetBuilding( 7L ).getUnitTrainingWorker();
		TerritoryBuildTests.PressInMenu( 7L, "Btn_ProduceUnit" );
		MakeUnitDlg dialog = UIFormManager.Instance.FindUIForm<MakeUnitDlg>( "MakeUnit_New4" );
		for ( int i = 0; i < 20; i++ )
			TerritoryBuildTests.PressUnit( dialog, "MakeUnitButton_New01" );
		Assert.Equal( "All camps are full. Build or upgrade a camp to train more units.", TerritoryTrainTests.SystemMessage( () => TerritoryBuildTests.PressUnit( dialog, "MakeUnitButton_New01" ) ) );
		TerritoryMenuJobTests.Press( dialog, "CloseButton" );
		TerritoryMenuJobTests.Press( TerritoryMenuJobTests.Box, "Button_No" );
		Assert.Equal( new object[] { 0, false, 1000 }, new object[] { worker.getTrainingUnitKindNum(), worker.isStopped(), territory.GetRice() } );

		// The barracks' upgrade info, with the palace, the rice and a worker at hand: the second
		// barracks' notice alone.
		TerritoryBuildTests.PressInMenu( 7L, "Btn_Extend" );
		BuildingUpgradeInfoDlg info = UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" );
		Assert.Equal( new object[] { "Build a second barracks first.", false }, new object[] { info.GetControl<UILabel>( "Label_4.notify" ).text, info.GetControl<UILabel>( "Label_4.notify2" ).gameObject.activeSelf } );
		TerritoryMenuJobTests.Press( info, "CloseButton" );

		TerritoryBuildTests.PressInMenu( 2L, "Btn_Extend" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" ), "Button_Amount2" );
		Assert.Equal( "Not enough rice to train this unit.", TerritoryTrainTests.SystemMessage( () => TerritoryBuildTests.TrainSwordmen( 21 ) ) );
		Assert.Equal( new object[] { 20, false, 0 }, new object[] { worker.GetTrainingUnitNum( 1004 ), worker.isStopped(), territory.GetRice() } );

		// The camp's upgrade info, with the rice gone and the three workers at work (the
		// palace's extension, the farm and the warehouse's upgrade): its name, the palace's
		// requirement not red (the palace is high enough), the rice's notice and the prisoners'.
		TerritoryBuildTests.PressInMenu( 8L, "Btn_Extend" );
		info = UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" );
		Assert.Equal( "Camp", info.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( new object[] { true, false, "Not enough rice or jade to upgrade.", "No worker is free. Prisoners needed to work instead: 1", false }, new object[] { info.GetControl<UILabel>( "Label_2.requireConditionNumber" ).gameObject.activeSelf, info.GetControl<UILabel>( "Label_2.requireConditionNumber2" ).gameObject.activeSelf, info.GetControl<UILabel>( "Label_4.notify" ).text, info.GetControl<UILabel>( "Label_4.notify2" ).text, info.GetControl<UILabel>( "Label_4.notify3" ).gameObject.activeSelf } );
	}

	/// <summary>
	/// The login's answer gives the user the level it carries.
	/// </summary>
	[Fact]
	public void TheLoginsAnswerGivesTheUserItsLevel()
	{
		PROTOCOL.GAME.GS_LOGIN_ACK answer = new PROTOCOL.GAME.GS_LOGIN_ACK();
		answer.Level = 7;
		NrTSingleton<CUser>.Instance.Set( answer );
		Assert.Equal( 7, NrTSingleton<CUser>.Instance.Level );
	}
}
