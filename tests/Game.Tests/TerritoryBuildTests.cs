using UnityEngine;
using Xunit;

/// <summary>
/// Building in the territory from the controls a person presses, after the login as the Player does
/// it, against the game stand-in's territory (gamedata.txt): a palace, two farms (one under construction), a warehouse, a lumber
/// depot, a market, a barracks and a camp.
/// </summary>
[Collection( "Stages" )]
public class TerritoryBuildTests : IClassFixture<TerritoryMenuJobTests.Session>
{
	/// <summary> Back in the territory, where an earlier test may have left another stage. </summary>
	public TerritoryBuildTests()
	{
		new TerritoryMenuJobTests();
	}

	static CTerritory Territory
	{
		get { return NrTSingleton<CTerritory>.Instance; }
	}

	/// <summary> An item of the shop picked and placed where the map was panned to, as the player looks where to build. </summary>
	internal static CTerritoryBuilding Place( string item, float x, float z )
	{
		TerritoryMenuJobTests.Press( TerritoryMenuJobTests.Main, "Button_Market" );
		GlobalFunc.GetCamera().MoveCamera( x, z );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" ), item );
		GameObject.Find( "Button_OK" ).SendMessage( "OnClick" );
		TerritoryMenuJobTests.Frames( 20 );
		return Territory.GetBuildingList()[Territory.GetBuildingList().Count - 1];
	}

	[Fact]
	public void ABuildingPickedInTheShopAndConfirmedGoesToTheServerAndStandsUnderConstruction()
	{
		int rice = Territory.GetRice();
		int workers = Territory.GetUsageWorkerNum();
		CTerritoryBuilding barracks = Place( "Barrack01", 12f, 12f );
		Assert.Equal( 10, barracks.kind );
		Assert.True( barracks.IsBuilding() );
		Assert.InRange( barracks.GetCompleteTime() - PublicMethod.time(), 59, 60 );
		Assert.Equal( rice - 300, Territory.GetRice() );

		// Its minute taken by the stand-in's mail of a minute (8): the answer (which asks for the
		// mailbox's list again and takes the mail's buttons away), then the work's completion; its
		// worker freed for a second building, a farm, under its own index and for its own cost,
		// which is finished now for cash.
		TerritoryMenuJobTests.ReceiveTheMail( 8L );
		TimeSubtractDlg reduction = UIFormManager.Instance.FindUIForm<TimeSubtractDlg>( "TimeSubtract" );
		UIButtonEx row = System.Array.Find( reduction.UIObject.GetComponentsInChildren<UIButtonEx>(), button => button.name == "Btn_TimeSubtract" && ( (TimeSubtractDlg.TimeSubtractObject)button.data ).building == barracks );
		Assert.Equal( 1, SocialJobTests.Sent( "GS_MAILBOX_LIST_GET_REQ", () => row.gameObject.SendMessage( "OnClick" ) ) );
		Assert.DoesNotContain( reduction.UIObject.GetComponentsInChildren<UIButtonEx>(), button => button.name == "Btn_TimeSubtract" );
		Assert.False( barracks.IsBuilding() );
		Assert.Equal( workers, Territory.GetUsageWorkerNum() );
		CTerritoryBuilding farm = Place( "Farm01", 16f, 16f );
		Assert.NotEqual( barracks.IDX, farm.IDX );
		Assert.Equal( 0, farm.kind );
		Assert.True( farm.IsBuilding() );
		Assert.Equal( rice - 400, Territory.GetRice() );
		Assert.Equal( workers + 1, Territory.GetUsageWorkerNum() );
		PressInMenu( farm.IDX, "Btn_UseCash" );
		Assert.False( farm.IsBuilding() );
		Assert.Equal( workers, Territory.GetUsageWorkerNum() );
		Assert.Same( barracks, Territory.GetBuilding( barracks.IDX ) );

		// The finished farm is no longer picked: a finger drawn over it does not move it.
		Vector3 on = farm.buildingObj.Pos + new Vector3( 0.5f, 0f, 0.5f );
		TerritoryMenuJobTests.Finger( TerritoryMenuJobTests.OnScreen( on ), TerritoryMenuJobTests.OnScreen( on + new Vector3( 4f, 0f, 0f ) ) );
		Assert.Equal( new[] { 16, 16 }, new[] { farm.cell.X, farm.cell.Y } );
	}

	/// <summary> The building chosen on the map and a button of its menu pressed. </summary>
	internal static SelectBuildingDlg PressInMenu( long idx, string button )
	{
		SelectBuildingDlg menu = TerritoryMenuJobTests.Choose( idx );
		NkUtil.GetChild( NkUtil.GetChild( menu.UIObject.transform, button ), "Sprite_BtnFrame" ).gameObject.SendMessage( "OnClick" );
		TerritoryMenuJobTests.Frames( 30 );
		return menu;
	}

	/// <summary>
	/// A building from the shop whose cost the store cannot hold (the forge, 5000 rice, over the
	/// 2000 the warehouse holds) is refused with the store's message; one that the rice cannot
	/// cover (a camp, 200, with 100) offers the missing rice for jade.
	/// </summary>
	[Fact]
	public void AShopBuildBeyondTheStoreOrTheRiceIsRefusedWithItsMessage()
	{
		int rice = Territory.GetRice();
		string item = "Forge01";
		System.Action pickAndConfirm = () =>
		{
			TerritoryMenuJobTests.Press( TerritoryMenuJobTests.Main, "Button_Market" );
			TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" ), item );
			GameObject.Find( "Button_OK" ).SendMessage( "OnClick" );
			TerritoryMenuJobTests.Frames( 5 );
		};
		GlobalFunc.GetCamera().MoveCamera( 12f, 12f );
		Assert.Equal( "The warehouse cannot hold that much rice. Upgrade the warehouse first.", TerritoryTrainTests.SystemMessage( pickAndConfirm ) );
		Assert.Null( Territory.GetTempBuildling() );

		Territory.SetRice( 100 );
		item = "Camp01";
		pickAndConfirm();
		CashNoticeDlg offer = UIFormManager.Instance.FindUIForm<CashNoticeDlg>( "CashNotice_New" );
		Assert.Equal( "Not enough rice or wood", offer.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "100 more rice is needed. Use jade for it?", offer.GetControl<UILabel>( "Label_Contents" ).text );
		TerritoryMenuJobTests.Press( offer, "CloseButton" );
		Assert.Null( Territory.GetTempBuildling() );
		Territory.SetRice( rice );
	}

	/// <summary> The lumber depot's upgrade: its level 2's cost, the answer's work on the depot, not the warehouse, its finish for cash, and its info at level 2, its row read in the territory's table (buildinginfo.txt), not the PvP one the building objects look up. </summary>
	[Fact]
	public void TheUpgradeButtonStartsTheBuildingsExtensionAndTakesItsCost()
	{
		System.Collections.Generic.List<string> missing = new System.Collections.Generic.List<string>();
		Application.RegisterLogCallback( ( line, stack, type ) => { if ( line.StartsWith( "해당 건물의 정보가 존재하지 않습니다" ) ) missing.Add( line ); } );
		// A worker freed first: the farm under construction finished now for cash (the three are
		// the palace's extension, the farm and the upgrade another test starts).
		PressInMenu( 5L, "Btn_UseCash" );
		int rice = Territory.GetRice();
		int workers = Territory.GetUsageWorkerNum();
		PressInMenu( 3L, "Btn_Extend" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" ), "Button_Amount2" );

		Assert.Equal( CTerritoryBuilding.Status.EXTENDING, Territory.GetBuilding( 3L ).status );
		Assert.Equal( CTerritoryBuilding.Status.BUILDED, Territory.GetBuilding( 2L ).status );
		Assert.Equal( rice - 600, Territory.GetRice() );
		// The main screen's rice counter, its count of a second run, reads what is held.
		TerritoryMenuJobTests.Frames( 100 );
		Assert.Equal( string.Format( "{0:N0}", rice - 600 ), TerritoryMenuJobTests.Main.GetControl<UILabel>( "Label_Resource1Qty" ).text );

		// Finished now for cash: level 2, idle, its worker free.
		PressInMenu( 3L, "Btn_UseCash" );
		Assert.Equal( new object[] { 2, CTerritoryBuilding.Status.BUILDED, workers }, new object[] { Territory.GetBuilding( 3L ).level, Territory.GetBuilding( 3L ).status, Territory.GetUsageWorkerNum() } );

		// Its info: level 2 and the depot's description.
		PressInMenu( 3L, "Btn_Info" );
		BuildingInfoDlg info = UIFormManager.Instance.FindUIForm<BuildingInfoDlg>( "BuildingInfo3_New" );
		Assert.Equal( new[] { "Lv.2", "Stores the lumber of the territory." }, new[] { info.GetControl<UILabel>( "Label_level" ).text, info.GetControl<UILabel>( "Label_info" ).text } );
		Application.RegisterLogCallback( null );
		Assert.Empty( missing );
	}

	/// <summary>
	/// Upgrade pressed again on a building in its work asks to cancel it, and its Yes takes the work back
	/// with its worker, rice and wood: the warehouse's upgrade leaves it built at level 1, a barracks' build leaves no barracks.
	/// </summary>
	[Fact]
	public void UpgradePressedOnAWorkCancelsItAndGivesItsCostBack()
	{
		System.Func<object[]> state = () => new object[] { Territory.GetRice(), Territory.GetTree(), Territory.GetUsageWorkerNum() };
		object[] before = state();
		PressInMenu( 2L, "Btn_Extend" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" ), "Button_Amount2" );
		Assert.Equal( CTerritoryBuilding.Status.EXTENDING, Territory.GetBuilding( 2L ).status );
		PressInMenu( 2L, "Btn_Extend" );
		Assert.Equal( new[] { "Cancel Upgrade", "Upgrade is in progress." }, new[] { TerritoryMenuJobTests.Box.GetControl<UILabel>( "Label_Title" ).text, TerritoryMenuJobTests.Box.GetControl<UILabel>( "Label_Contents" ).text } );
		TerritoryMenuJobTests.Yes();
		Assert.Equal( new object[] { 1, CTerritoryBuilding.Status.BUILDED }, new object[] { Territory.GetBuilding( 2L ).level, Territory.GetBuilding( 2L ).status } );
		Assert.Equal( before, state() );

		CTerritoryBuilding barracks = Place( "Barrack01", 24f, 14f );
		Assert.True( barracks.IsBuilding() );
		PressInMenu( barracks.IDX, "Btn_Extend" );
		Assert.Equal( "Cancel Building", TerritoryMenuJobTests.Box.GetControl<UILabel>( "Label_Title" ).text );
		TerritoryMenuJobTests.Yes();
		Assert.Null( Territory.GetBuilding( barracks.IDX ) );
		Assert.Equal( before, state() );
	}

	/// <summary> The shop's treasure tab (pressed again, it stays open) and its 10% rice bought for jade. </summary>
	[Fact]
	public void ATreasureItemOfTheShopBuysItsRiceForJade()
	{
		int rice = Territory.GetRice();
		int cash = NrTSingleton<CUser>.Instance.Cash;
		TerritoryMenuJobTests.Press( TerritoryMenuJobTests.Main, "Button_Market" );
		BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" );
		TerritoryMenuJobTests.Press( shop, "Checkbox_Treasure" );
		TerritoryMenuJobTests.Press( shop, "Checkbox_Treasure" );
		Transform treasure = NkUtil.GetChild( shop.UIObject.transform, "Button_Treasure" );
		Assert.True( treasure.gameObject.activeInHierarchy );
		Assert.False( NkUtil.GetChild( shop.UIObject.transform, "Button_Resource" ).gameObject.activeInHierarchy );
		NkUtil.GetChild( treasure, "Rice10" ).gameObject.SendMessage( "OnClick" );
		TerritoryMenuJobTests.Frames( 30 );

		// Rice10: a tenth of the store's 2000 rice, at its price of one jade, as the answer's totals give them.
		Assert.Equal( rice + 200, Territory.GetRice() );
		Assert.Equal( cash - 1, NrTSingleton<CUser>.Instance.Cash );
	}

	/// <summary>
	/// The lumber depot held by the finger and lifted over the palace goes back to its cell; moved
	/// and lifted on free ground, it stands where the server's answer puts it.
	/// </summary>
	[Fact]
	public void ABuildingMovedByTheFingerStandsWhereItIsLiftedAndOneLiftedOverThePalaceGoesBack()
	{
		TBuildingObj depot = Territory.GetBuilding( 3L ).buildingObj;
		TerritoryMenuJobTests.Drag( depot, new Vector3( 30.5f, 0f, 30.5f ) );
		Assert.Equal( new Vector3( 9f, 0f, 0f ), depot.Pos );
		Assert.Null( NrTSingleton<TSelectBuildingManager>.Instance.SelectObj );

		TerritoryMenuJobTests.Drag( depot, new Vector3( 6.5f, 0f, 12.5f ) );
		TerritoryMenuJobTests.Frames( 20 );
		MapCell cell = Territory.GetBuilding( 3L ).cell;
		Assert.Equal( new[] { 5, 11 }, new[] { cell.X, cell.Y } );
	}

	/// <summary> A tower's cells, closed to paths while it stands, open again once it is taken off the map. </summary>
	[Fact]
	public void ATowersCellsOpenToPathsWhenItIsTakenOff()
	{
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.FindEmptyCell( NrTSingleton<TerritoryMap>.Instance.GetCell( 20, 20 ), 2, 2, GameDef.KIND_TOWER01, 20 );
		NrTSingleton<TerritoryMap>.Instance.AddBlock( cell, 2, 2, GameDef.KIND_TOWER01 );
		Assert.False( cell.gridCell.isNavigable );
		NrTSingleton<TerritoryMap>.Instance.RemoveBlock( cell, 2, 2 );
		Assert.True( cell.gridCell.isNavigable );
		Assert.Equal( 1, cell.gridCell.weight );
	}

	[Fact]
	public void TheFarmsCollectButtonAsksTheServerAndTakesItsRiceTotal()
	{
		int rice = Territory.GetRice();
		PressInMenu( 11L, "Btn_CollectCoin" );

		Assert.Equal( rice + 60, Territory.GetRice() );
	}

	/// <summary> The barracks' menu opened, the swordman's button pressed for each swordman and the training started. </summary>
	internal static MakeUnitDlg TrainSwordmen( int swordmen )
	{
		PressInMenu( 7L, "Btn_ProduceUnit" );
		MakeUnitDlg dialog = UIFormManager.Instance.FindUIForm<MakeUnitDlg>( "MakeUnit_New4" );
		for ( int i = 0; i < swordmen; i++ )
			PressUnit( dialog, "MakeUnitButton_New01" );
		TerritoryMenuJobTests.Press( dialog, "Button_Start" );
		return dialog;
	}

	/// <summary> The queued unit pressed (the training stops, the unit leaves the queue) and Start sending the rest. </summary>
	static void StopTheQueuedUnit( MakeUnitDlg dialog )
	{
		PressUnit( dialog, "CancelButton_New01" );
		TerritoryMenuJobTests.Frames( 30 );
		Assert.True( Territory.GetBuilding( 7L ).getUnitTrainingWorker().isStopped() );
		TerritoryMenuJobTests.Press( dialog, "Button_Start" );
	}

	/// <summary> A unit's button pressed and released, as the finger does. </summary>
	internal static void PressUnit( MakeUnitDlg dialog, string button )
	{
		GameObject pressed = NkUtil.GetChild( dialog.UIObject.transform, button ).gameObject;
		pressed.SendMessage( "OnPress", true );
		pressed.SendMessage( "OnPress", false );
		TerritoryMenuJobTests.Frames( 5 );
	}

	[Fact]
	public void TheBarracksMenuTrainsThePressedUnitAndAPressOnTheQueuedUnitStopsItAndGivesItsCostBack()
	{
		int rice = Territory.GetRice();
		CTerritoryBuilding barracks = Territory.GetBuilding( 7L );
		MakeUnitDlg dialog = TrainSwordmen( 2 );

		Assert.Equal( 2, barracks.getUnitTrainingWorker().GetTrainingUnitNum( 1004 ) );
		Assert.Equal( rice - 40, Territory.GetRice() );
		TerritoryMenuJobTests.Frames( 100 );
		Assert.Equal( string.Format( "{0:N0}", rice - 40 ), dialog.GetControl<UILabel>( "Label_Resource1Qty" ).text );

		StopTheQueuedUnit( dialog );
		Assert.Equal( 1, barracks.getUnitTrainingWorker().GetTrainingUnitNum( 1004 ) );
		Assert.Equal( rice - 20, Territory.GetRice() );
	}

	/// <summary> Three swordmen trained, their queue shortened by a mail's minute, and on hand when its rest runs out. </summary>
	[Fact]
	public void AMailsTrainingTimeReductionShortensTheBarracksTrainingOnTheServersAnswerAndTheSwordmenComeWhenItsRestRunsOut()
	{
		TerritoryUnitTrainingWorker worker = Territory.GetBuilding( 7L ).getUnitTrainingWorker();
		int swordmen = Territory.GetUnitCount( 1004 );
		TrainSwordmen( 3 );
		TerritoryMenuJobTests.ReceiveTheMail( 9L );
		// With the training time, the barracks' training is the first row.
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<TimeSubtractDlg>( "TimeSubtract" ), "TimeSubtractCondition01", "Btn_TimeSubtract" );

		// The queue's 90 seconds (three swordmen's 30) less the minute.
		Assert.InRange( worker.remainTrainingTime(), 25, 30 );
		for ( int i = 0; i < 40 && worker.getTrainingUnitKindNum() > 0; i++ )
			TerritoryMenuJobTests.Frames( 100 );
		Assert.Equal( swordmen + 3, Territory.GetUnitCount( 1004 ) );
		Assert.Equal( 0, worker.getTrainingUnitKindNum() );
	}
}
