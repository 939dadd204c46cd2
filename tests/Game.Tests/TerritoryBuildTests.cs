using System.IO;
using System.Threading;
using BaseTable;
using PROTOCOL;
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;
using Xunit;

/// <summary>
/// Building in the territory, against the game-server stand-in (gamedata.txt): the territory has a
/// palace under extension and a farm under construction (two of the three workers busy), a
/// warehouse, a lumber depot and a market, 1000 rice and 1000 wood.
/// </summary>
[Collection( "Stages" )]
public class TerritoryBuildTests : IClassFixture<TerritoryBuildTests.Session>
{
	private static bool started;

	/// <summary>
	/// After these tests: back to the login, its steps (left waiting when the territory was asked
	/// directly) cleared as leaving the login clears them (EnterSelectMode), the link closed, the
	/// patch and preload undone and the scene emptied, for the next start.
	/// </summary>
	public class Session : System.IDisposable
	{
		public void Dispose()
		{
			StageSystem.ReserveMoveStage( new LoginStage() );
			Frames( 2 );
			NrTSingleton<LoginStageWorker>.Instance.ClearSendMessageState();
			BaseNet_Game.GetInstance().Quit();
			MonoPatch.patch_completed = false;
			MonoPatch.preload_completed = false;
			EngineLoop.Reset();
			started = false;
		}
	}

	/// <summary>
	/// The territory asked anew (as after the patch) and TerritoryStage entered, in the program
	/// started once for these tests.
	/// </summary>
	private static void EnterTerritory()
	{
		if ( !started )
		{
			Start();
			started = true;
		}
		// A session of its own: the server's totals from their start.
		BaseNet_Game.GetInstance().Quit();
		Assert.True( BaseNet_Game.GetInstance().ConnectGameServer( "127.0.0.1", StandInServers.GamePort ) );
		Frames( 20 );
		NrTSingleton<CTerritory>.Instance.AllDataReceived = false;
		NrTSingleton<LoginStageWorker>.Instance.send_assetbundle_completed();
		Frames( 20 );
		Assert.True( NrTSingleton<CTerritory>.Instance.AllDataReceived );
		StageSystem.ReserveMoveStage( new TerritoryStage() );
		Frames( 20 );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	/// <summary>
	/// The program started, its tables loaded as DataLoadLoop loads them (the PvP building and unit
	/// tables, then the siege ones) and the game server connected.
	/// </summary>
	private static void Start()
	{
		Assert.Equal( 0, Program.Main( new[] { "--frames", "3", "--data", Path.Combine( Path.GetTempPath(), "build-test-data" ) } ) );
		TerritoryTrainTests.LoadTexts();
		string ndt = Path.Combine( EngineLoop.ResourcesPath, "ndt" );
		foreach ( NrBuildingInfoType type in new[] { NrBuildingInfoType.RTS, NrBuildingInfoType.SIEGE } )
		{
			string prefix = ( type == NrBuildingInfoType.RTS ) ? "pvp" : string.Empty;
			NrTSingleton<TableBuildingInfo>.Instance.useInfoType = type;
			NDataGenericLoader.Load( Path.Combine( ndt, prefix + "buildinginfo.txt" ), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo(), false );
			NrTSingleton<TableUnitInfo>.Instance.useInfoType = (NrUnitInfoType)type;
			NDataGenericLoader.Load( Path.Combine( ndt, prefix + "unitinfo.txt" ), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo(), false );
		}
		NDataGenericLoader.Load( Path.Combine( ndt, "groundinfo.txt" ), NrTSingleton<TableGroundInfo>.Instance, () => new NrGroundInfo(), false );
		NDataGenericLoader.Load( Path.Combine( ndt, "uilevel.txt" ), NrTSingleton<TableUILevel>.Instance, () => new NrUILevel(), false );
		NDataGenericLoader.Load( Path.Combine( ndt, "pvp_uilevel.txt" ), NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel(), false );
		// This run's patch taken as done (the login's test runs it): the server's patch start goes
		// on to the territory.
		MonoPatch.patch_completed = true;
	}

	private static void Frames( int count )
	{
		for ( int i = 0; i < count; i++ )
		{
			Thread.Sleep( 10 );
			EngineLoop.Step();
		}
	}

	/// <summary>
	/// As the build dialog's button and the placed building's OK button do.
	/// </summary>
	private static void Place( int kind, int x, int y )
	{
		NrTSingleton<CTerritory>.Instance.CreateTempBuilding( kind, 0, x, y );
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ReleaseMine();
		Frames( 20 );
	}

	[Fact]
	public void APlacedBuildingGoesToTheServerAndItsAnswerPutsItOnTheMapUnderConstruction()
	{
		EnterTerritory();

		Place( 10, 20, 20 );

		CTerritoryBuilding barrack = NrTSingleton<CTerritory>.Instance.GetBuilding( 4L );
		Assert.Equal( 10, barrack.kind );
		Assert.Equal( new[] { 20, 20 }, new[] { barrack.cell.X, barrack.cell.Y } );
		Assert.True( barrack.IsBuilding() );
		Assert.InRange( barrack.GetCompleteTime() - PublicMethod.time(), 59, 60 );
		Assert.Equal( 700, NrTSingleton<CTerritory>.Instance.GetRice() );
		Assert.Equal( 3, NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum() );
	}

	[Fact]
	public void AnUpgradeStartsTheBuildingsExtensionToItsNextLevel()
	{
		EnterTerritory();
		CTerritoryBuilding warehouse = NrTSingleton<CTerritory>.Instance.GetBuilding( 2L );

		NrTSingleton<TerritoryWorker>.Instance.tryToExtend( (short)warehouse.cell.X, (short)warehouse.cell.Y, warehouse.kind, warehouse.level + 1, null, null, false );
		Frames( 20 );

		Assert.Equal( CTerritoryBuilding.Status.EXTENDING, warehouse.status );
		Assert.True( warehouse.IsUpgrading() );
		Assert.Equal( 400, NrTSingleton<CTerritory>.Instance.GetRice() );
	}

	[Fact]
	public void ADraggedBuildingMovesWhereTheServerAnswers()
	{
		EnterTerritory();
		TBuildingObj warehouse = NrTSingleton<CTerritory>.Instance.GetBuilding( 2L ).buildingObj;

		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding( warehouse );
		warehouse.Select();
		NrTSingleton<TSelectBuildingManager>.Instance.Drag( new Vector3( 6.5f, 0f, 10.5f ) );
		Thread.Sleep( 1000 * (int)Mathf.Ceil( NrTSingleton<TSelectBuildingManager>.Instance.BuildingMovetime ) );
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
		Frames( 20 );

		MapCell cell = NrTSingleton<CTerritory>.Instance.GetBuilding( 2L ).cell;
		Assert.Equal( new[] { 5, 9 }, new[] { cell.X, cell.Y } );
	}

	[Fact]
	public void ARefusedBuildShowsItsOwnMessageAndSendsNothing()
	{
		EnterTerritory();
		int buildings = NrTSingleton<CTerritory>.Instance.GetBuildingList().Count;

		// More rice than the warehouse holds: the storage message, and the building is taken back.
		Assert.Equal( "The warehouse cannot hold that much rice. Upgrade the warehouse first.", TerritoryTrainTests.SystemMessage( () => Place( 13, 20, 20 ) ) );
		Assert.True( UIFormManager.Instance.FindUIForm<SystemMessageDlg>( "SystemMessage_New3" ).Visible );
		Assert.Null( NrTSingleton<CTerritory>.Instance.GetTempBuildling() );

		// The last free worker taken: finishing the cheapest work for cash is offered instead.
		Place( 10, 20, 20 );
		Place( 10, 25, 25 );
		CashNoticeDlg finish = UIFormManager.Instance.FindUIForm<CashNoticeDlg>( "CashNotice_New" );
		Assert.Equal( "No worker is free. Finish the quickest work now with jade?", finish.GetControl<UILabel>( "Label_Contents" ).text );
		Assert.Matches( "^[0-9,]+ jade$", finish.GetControl<UILabel>( "Label_Cost" ).text );
		Assert.True( UIFormManager.Instance.FindUIForm<CashNoticeDlg>( "CashNotice_New" ).Visible );
		Assert.NotNull( NrTSingleton<CTerritory>.Instance.GetTempBuildling() );
		Assert.Equal( buildings + 1, NrTSingleton<CTerritory>.Instance.GetBuildingList().Count );
	}
}
