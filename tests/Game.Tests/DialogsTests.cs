using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using BaseTable;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using ValtaNix;
using Xunit;

[Collection( "Stages" )]
public class DialogsTests : IDisposable
{
	/// <summary> The territory and the conquest of the openers' test are not left to the next test. </summary>
	public void Dispose()
	{
		NrTSingleton<CTerritory>.Instance.Initialize();
		NrTSingleton<ConquestWorker>.Instance.Start( default( GameDef.eCONQUEST_STATE ), 0, 0, new List<CONQUEST_TARGET_INFO>() );
	}

	/// <summary> Their Open reads what their opener sets first, or tables the sweep does not load, so they open
	/// through their openers in the territory (TheDialogsThatReadTheirOpenersStateOpenThroughTheirOpenersInTheTerritory;
	/// AttackMainDlg in SimBattleStage during the attack, AttackJobTests; MakeUnitDlg from the barracks menu,
	/// TerritoryTrainTests; in the territory the login reaches, LoginJobTests: MainDlg from the territory stage,
	/// SiegeUpgradeInfoDlg and MarketDlg from the palace's and the market's menu buttons, Siege_RankinfoDlg from the
	/// battlefield notice's button, PVP_RankingStartDlg from the ranking waiting room's back button,
	/// RankingEventDetailDlg from the events' ranking card, SelectAttackDlg and QuestSelectDlg from the main screen's
	/// attack button and the main menu's search once the server ends the tutorial): the territory and its chosen
	/// building, the help row of the pressed unit or cash item, the conquest step the server started, the siege quest
	/// line the login loads. </summary>
	static readonly string[] OpenThroughTheirOpeners = { "AttackMainDlg", "BuildSelectDlg", "ConquestInfoDlg", "HelpInfoCashDlg",
		"HelpInfoGeneralDlg", "HelpInfoUnitDlg", "MainDlg", "MakeUnitDlg", "MarketDlg", "MoneyPromotionDlg", "PVP_RankingStartDlg",
		"QuestSelectDlg", "RankingEventDetailDlg", "SelectAttackDlg", "Siege_RankinfoDlg", "SiegeUpgradeInfoDlg" };

	/// <summary> The dialogs whose binding walks their prefab's children open over it, by its name (Resources/Prefabs/UI). </summary>
	static readonly Dictionary<string, string> PrefabNames = new Dictionary<string, string> { { "PVP_MainUIDlg", "PVP_MainUI6" }, { "PVP_PartyInviteDlg", "PVP_PartyInvite2" } };

	/// <summary> The tables that the login loads (DataLoadLoop) and the dialogs bind from: their controls, the PvP units, menus and prompts. </summary>
	static void LoadTables()
	{
		string ndt = Path.Combine( EngineLoop.ResourcesPath, "ndt" );
		if ( NrTSingleton<TablePrefabControl>.Instance.GetList( "Beacon_Record_New4", "RequestUnitGrid" ) == null )
			NDataGenericLoader.Load( Path.Combine( ndt, "prefabcontrol.txt" ), NrTSingleton<TablePrefabControl>.Instance, () => new NrPrefabControlInfo(), false );
		if ( NrTSingleton<TablePvpComingSoon>.Instance.Get( 0 ) == null )
			NDataGenericLoader.Load( Path.Combine( ndt, "pvp_coming_soon.txt" ), NrTSingleton<TablePvpComingSoon>.Instance, () => new NrPvpComingSoon(), false );
		if ( NrTSingleton<TablePvPUILevel>.Instance.GetList( 0, "SUB" ) == null )
			NDataGenericLoader.Load( Path.Combine( ndt, "pvp_uilevel.txt" ), NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel(), false );
		if ( NrTSingleton<TableUnitInfo>.Instance.Get( 1021, 1, NrUnitInfoType.RTS ) == null )
		{
			NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
			NDataGenericLoader.Load( Path.Combine( ndt, "pvpunitinfo.txt" ), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo(), false );
			NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		}
	}

	[Fact]
	public void EveryDialogOpensOverItsPlaceholderBindsAndCloses()
	{
		// The running program: the first scene, with the dialogs' UIEvent handlers, started.
		EngineLoop.Reset();
		Program.Main( new[] { "--frames", "3", "--data", System.IO.Path.Combine( System.IO.Path.GetTempPath(), "player-test-data" ) } );
		LoadTables();
		UIFormManager manager = UIFormManager.Instance;
		MethodInfo get = typeof( UIFormManager ).GetMethod( "GetUIForm" );
		var failed = new List<string>();
		var types = typeof( UIForm ).Assembly.GetTypes().Where( t => t.IsSubclassOf( typeof( UIForm ) ) && !t.IsAbstract && !t.ContainsGenericParameters );
		foreach ( Type type in types.Where( t => !OpenThroughTheirOpeners.Contains( t.Name ) ) )
		{
			try
			{
				string name;
				if ( !PrefabNames.TryGetValue( type.Name, out name ) )
					name = "Sweep_" + type.Name;
				UIForm form = (UIForm)get.MakeGenericMethod( type ).Invoke( manager, new object[] { name, "UI Root (2D)", TsLoadRequest.LoadType.None } );
				form.Open();
				bool opened = form.Visible;
				form.Close();
				// A form whose Close deletes it leaves the manager instead.
				List<UIForm> kept;
				bool registered = manager.hash_UIFormInst.TryGetValue( type, out kept ) && kept.Remove( form );
				if ( !opened || ( registered && form.Visible ) )
					failed.Add( type.Name + ( opened ? " stays open" : " does not open" ) );
			}
			catch ( Exception e )
			{
				failed.Add( type.Name + ": " + ( e is TargetInvocationException ? e.InnerException : e ) );
			}
		}
		Assert.True( types.Count() > 150 );
		Assert.Empty( failed );
	}

	/// <summary>
	/// The dialogs whose Open reads what their opener sets, opened by their openers in the territory
	/// the game server sends (AttackMainDlg opens in SimBattleStage during the attack: AttackJobTests):
	/// the shop from the rice button, the unit and general help from the unit info button, the cash
	/// item help as the shops' item info buttons open it (no shop here builds those items), the money promotion as the main screen's
	/// NPC guide button does, and the conquest rewards from the help button of the conquest the
	/// server started. Each closes inactive.
	/// </summary>
	[Fact]
	public void TheDialogsThatReadTheirOpenersStateOpenThroughTheirOpenersInTheTerritory()
	{
		SimulatorBattleTests.LoadTables();
		string ndt = Path.Combine( EngineLoop.ResourcesPath, "ndt" );
		NDataGenericLoader.Load( Path.Combine( ndt, "pvp_uilevel.txt" ), NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel(), false );
		AttackJobTests.Login();
		NrTSingleton<TableHelpInfo>.Instance.SetHelpType( NrUnitInfoType.SIEGE );
		NDataGenericLoader.Load( Path.Combine( ndt, "help_info.txt" ), NrTSingleton<TableHelpInfo>.Instance, () => new NrHelpInfo(), false );
		NDataGenericLoader.Load( Path.Combine( ndt, "help_info_cash.txt" ), NrTSingleton<TableHelpInfoCash>.Instance, () => new NrHelpInfoCash(), false );
		if ( NrTSingleton<TableConquestInfo>.Instance.Get( 1, 5L ) == null )
			NDataGenericLoader.Load( Path.Combine( ndt, "conquestinfo.txt" ), NrTSingleton<TableConquestInfo>.Instance, () => new NrConquestInfo(), false );
		if ( NrTSingleton<TableMagicInfo>.Instance.Get( 101, GameDef.eBattleType.SIEGE ) == null )
		{
			NrTSingleton<TableMagicInfo>.Instance.SetInfoType( GameDef.eBattleType.SIEGE );
			NDataGenericLoader.Load( Path.Combine( ndt, "magic.txt" ), NrTSingleton<TableMagicInfo>.Instance, () => new NrMagicInfo(), false );
		}
		UIFormManager manager = UIFormManager.Instance;
		var opened = new List<UIForm>();

		GameObject.Find( "UIEventCash" ).SendMessage( "OnClickBuyRice", null );
		opened.Add( manager.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" ) );
		foreach ( int kind in new[] { GameDef.KIND_SWORDMAN, GameDef.KIND_GENERAL001 } )
		{
			// As the shop and the training dialog wire their units' help buttons.
			UIButtonEx button = new GameObject( "Button_Help" ).AddComponent<UIButtonEx>();
			button.data = kind;
			button.onClick.Add( new EventDelegate( GameObject.Find( "UIEventUnitInfo" ).GetComponent<MonoBehaviour>(), "OnClickUnitInfo" ) );
			button.SendMessage( "OnClick" );
		}
		opened.Add( manager.FindUIForm<HelpInfoUnitDlg>( "Help_Unit" ) );
		opened.Add( manager.FindUIForm<HelpInfoGeneralDlg>( "Help_General" ) );
		HelpInfoCashDlg cash = manager.GetUIForm<HelpInfoCashDlg>( "Help_Unit" );
		cash.Initialize( 1 );
		cash.Open();
		opened.Add( cash );
		opened.Add( manager.OpenUIForm<MoneyPromotionDlg>( "MoneyPromotion3", TsLoadRequest.LoadType.None ) );
		GS_CONQUEST_START_ACK start = new GS_CONQUEST_START_ACK();
		start.conquest_target_info = Enumerable.Range( 1, 7 ).Select( order => new CONQUEST_TARGET_INFO { order = order } ).ToArray();
		start.step = 1;
		TerritoryTrainTests.Receive( ePACKET_ID.GS_CONQUEST_START_ACK, start );
		manager.FindUIForm<ConquestDlg>( ConquestDlg.UI_PREFAB_NAME ).GetControl<UIButtonEx>( "Btn_Help" ).SendMessage( "OnClick" );
		opened.Add( manager.FindUIForm<ConquestInfoDlg>( ConquestInfoDlg.UI_PREFAB_NAME ) );

		Assert.All( opened, form => Assert.True( form.Visible, form.GetType().Name ) );
		opened.ForEach( form => form.Close() );
		Assert.All( opened, form => Assert.False( form.UIObject.activeSelf, form.GetType().Name ) );
	}
}

