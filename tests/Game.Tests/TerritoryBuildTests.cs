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

	[Fact]
	public void ABuildingPickedInTheShopAndConfirmedGoesToTheServerAndStandsUnderConstruction()
	{
		int rice = Territory.GetRice();
		TerritoryMenuJobTests.Press( TerritoryMenuJobTests.Main, "Button_Market" );
		// The map panned to a free spot, as the player looks where to build.
		GlobalFunc.GetCamera().MoveCamera( 12f, 12f );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" ), "Barrack01" );
		Assert.Equal( 10, Territory.GetTempBuildling().kind );
		GameObject.Find( "Button_OK" ).SendMessage( "OnClick" );
		TerritoryMenuJobTests.Frames( 20 );

		CTerritoryBuilding barracks = Territory.GetBuilding( 4L );
		Assert.Equal( 10, barracks.kind );
		Assert.True( barracks.IsBuilding() );
		Assert.InRange( barracks.GetCompleteTime() - PublicMethod.time(), 59, 60 );
		Assert.Equal( rice - 300, Territory.GetRice() );
	}

	/// <summary> The building chosen on the map and a button of its menu pressed. </summary>
	static SelectBuildingDlg PressInMenu( long idx, string button )
	{
		TBuildingObj building = Territory.GetBuilding( idx ).buildingObj;
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding( building );
		building.Select();
		SelectBuildingDlg menu = UIFormManager.Instance.FindUIForm<SelectBuildingDlg>( "SelectBuilding" );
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
		Assert.Equal( "Not enough rice", offer.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "100 more rice is needed. Use jade for it?", offer.GetControl<UILabel>( "Label_Contents" ).text );
		TerritoryMenuJobTests.Press( offer, "CloseButton" );
		Assert.Null( Territory.GetTempBuildling() );
		Territory.SetRice( rice );
	}

	[Fact]
	public void TheUpgradeButtonStartsTheBuildingsExtensionAndTakesItsCost()
	{
		// A worker freed first: the farm under construction finished now for cash (the three are
		// the palace's extension, the farm and the barracks the shop's test places).
		PressInMenu( 5L, "Btn_UseCash" );
		int rice = Territory.GetRice();
		PressInMenu( 2L, "Btn_Extend" );
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" ), "Button_Amount2" );

		CTerritoryBuilding warehouse = Territory.GetBuilding( 2L );
		Assert.Equal( CTerritoryBuilding.Status.EXTENDING, warehouse.status );
		Assert.Equal( rice - 600, Territory.GetRice() );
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

	[Fact]
	public void TheFarmsCollectButtonAsksTheServerAndTakesItsRiceTotal()
	{
		int rice = Territory.GetRice();
		PressInMenu( 11L, "Btn_CollectCoin" );

		Assert.Equal( rice + 60, Territory.GetRice() );
	}

	/// <summary> The barracks' menu opened, a swordman pressed and the training started. </summary>
	static MakeUnitDlg TrainASwordman()
	{
		PressInMenu( 7L, "Btn_ProduceUnit" );
		MakeUnitDlg dialog = UIFormManager.Instance.FindUIForm<MakeUnitDlg>( "MakeUnit_New4" );
		PressUnit( dialog, "OnPressMake", "OnReleaseMake", "MakeUnitButton_New01" );
		TerritoryMenuJobTests.Press( dialog, "Button_Start" );
		return dialog;
	}

	/// <summary> The queued unit pressed (the training stops, the unit leaves the queue) and Start sending the rest. </summary>
	static void StopTheQueuedUnit( MakeUnitDlg dialog )
	{
		PressUnit( dialog, "OnPressCancel", "OnReleaseCancel", "CancelButton_New01" );
		TerritoryMenuJobTests.Frames( 30 );
		Assert.True( Territory.GetBuilding( 7L ).getUnitTrainingWorker().isStopped() );
		TerritoryMenuJobTests.Press( dialog, "Button_Start" );
	}

	static void PressUnit( MakeUnitDlg dialog, string press, string release, string button )
	{
		GameObject events = GameObject.Find( "UIEventMakeUnit" );
		GameObject pressed = NkUtil.GetChild( dialog.UIObject.transform, button ).gameObject;
		events.SendMessage( press, pressed );
		events.SendMessage( release, pressed );
	}

	[Fact]
	public void TheBarracksMenuTrainsThePressedUnitAndAPressOnTheQueuedUnitStopsItAndGivesItsCostBack()
	{
		int rice = Territory.GetRice();
		CTerritoryBuilding barracks = Territory.GetBuilding( 7L );
		MakeUnitDlg dialog = TrainASwordman();

		Assert.Equal( 1, barracks.getUnitTrainingWorker().GetTrainingUnitNum( 1004 ) );
		Assert.Equal( rice - 20, Territory.GetRice() );

		StopTheQueuedUnit( dialog );
		Assert.Equal( 0, barracks.getUnitTrainingWorker().GetTrainingUnitNum( 1004 ) );
		Assert.Equal( rice, Territory.GetRice() );
	}

	[Fact]
	public void AMailsTrainingTimeReductionShortensTheBarracksTrainingOnTheServersAnswer()
	{
		TerritoryUnitTrainingWorker worker = Territory.GetBuilding( 7L ).getUnitTrainingWorker();
		MakeUnitDlg dialog = TrainASwordman();
		TerritoryMenuJobTests.ReceiveTheMail( 9L );
		// With the training time, the barracks' training is the first row.
		TerritoryMenuJobTests.Press( UIFormManager.Instance.FindUIForm<TimeSubtractDlg>( "TimeSubtract" ), "TimeSubtractCondition01", "Btn_TimeSubtract" );

		// The stand-in's answer: the last unit done a minute ago, as offsets from now.
		Assert.InRange( worker.getLatestTrainingCompleted() - PublicMethod.time(), -61, -60 );
		StopTheQueuedUnit( dialog );
	}
}
