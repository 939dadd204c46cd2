using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

/// <summary>
/// The territory's jobs that a person reaches from the main screen's menus, after the login as
/// the Player does it (LoginJobTests), against the game stand-in's territory (gamedata.txt).
/// </summary>
[Collection( "Stages" )]
public class TerritoryMenuJobTests : IClassFixture<TerritoryMenuJobTests.Session>
{
	/// <summary> Logged in once for these tests; afterwards the login's own clean-up. </summary>
	public class Session : System.IDisposable
	{
		public Session()
		{
			LoginJobTests.FirstStart( "tester", "1111" );
		}

		public void Dispose()
		{
			new LoginJobTests().Dispose();
		}
	}

	/// <summary> Back in the territory, where an earlier test may have left another stage. </summary>
	public TerritoryMenuJobTests()
	{
		if ( Scene.CurScene != Scene.Type.TERRITORY )
		{
			StageSystem.ReserveMoveStage( new TerritoryStage() );
			Frames( 30 );
		}
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	internal static void Frames( int count )
	{
		for ( int i = 0; i < count; i++ )
		{
			Thread.Sleep( 10 );
			EngineLoop.Step();
		}
	}

	/// <summary> A tap on the control found by its path of names in the form. </summary>
	internal static void Press( UIForm form, params string[] control )
	{
		Transform pressed = form.UIObject.transform;
		foreach ( string name in control )
		{
			pressed = NkUtil.GetChild( pressed, name );
		}
		pressed.gameObject.SendMessage( "OnClick" );
		Frames( 30 );
	}

	/// <summary> The map panned to a building of the territory and a tap on its first cell, which opens its menu. </summary>
	internal static SelectBuildingDlg Choose( long building )
	{
		Vector3 on = NrTSingleton<CTerritory>.Instance.GetBuilding( building ).buildingObj.Pos + new Vector3( 0.5f, 0f, 0.5f );
		GlobalFunc.GetCamera().MoveCamera( on.x, on.z );
		AttackJobTests.Tap( on );
		return UIFormManager.Instance.FindUIForm<SelectBuildingDlg>( "SelectBuilding" );
	}

	/// <summary> The message box that stands. </summary>
	internal static UIForm Box
	{
		get { return UIFormManager.Instance.FindUIFormList<MessageBoxDlg>().Find( box => box.Visible ); }
	}

	/// <summary> Yes on the message box that stands, as the player taps it. </summary>
	internal static void Yes()
	{
		Press( Box, "Button_Yes" );
	}

	/// <summary> The map panned over a building and a point; the building tapped on its first cell, then held there by the finger, moved to the point and lifted. </summary>
	internal static void Drag( TBuildingObj building, Vector3 to )
	{
		Vector3 on = building.Pos + new Vector3( 0.5f, 0f, 0.5f );
		GlobalFunc.GetCamera().MoveCamera( ( on.x + to.x ) / 2f, ( on.z + to.z ) / 2f );
		AttackJobTests.Tap( on );
		Finger( OnScreen( on ), OnScreen( to ) );
	}

	/// <summary> A finger put on the screen at the first point, moved over the others and lifted, as the device reports it. </summary>
	internal static void Finger( params Vector2[] screen )
	{
		foreach ( Vector2 point in screen )
		{
			Input.Hold( point );
			Frames( 2 );
		}
		Input.Lift();
		Frames( 5 );
	}

	internal static Vector2 OnScreen( Vector3 world )
	{
		Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint( world );
		return new Vector2( screen.x, screen.y );
	}

	internal static MainDlg Main
	{
		get { return UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ); }
	}

	[Fact]
	public void EditModeFromTheMainScreenTakesAMoveBackOnExitAndKeepsItOnSave()
	{
		MapCell cell = MoveInEditMode( 3L, new Vector3( 9.5f, 0f, 20.5f ), "Button_Save" );
		Assert.Equal( new[] { 8, 19 }, new[] { cell.X, cell.Y } );

		// Exit: the cancel answer's cells, as last saved, put the market back and keep the depot's move.
		cell = MoveInEditMode( 6L, new Vector3( 14.5f, 0f, 20.5f ), "Button_Exit" );
		Assert.Equal( new[] { 15, 0 }, new[] { cell.X, cell.Y } );
		cell = NrTSingleton<CTerritory>.Instance.GetBuilding( 3L ).cell;
		Assert.Equal( new[] { 8, 19 }, new[] { cell.X, cell.Y } );
	}

	/// <summary> Edit mode from the main screen, a building dragged, the button pressed and confirmed; the building's cell back in the territory. </summary>
	static MapCell MoveInEditMode( long building, Vector3 to, string button )
	{
		Press( Main, "Button_EditMode" );
		Assert.Equal( Scene.Type.TERRITORY_EDIT, Scene.CurScene );
		Assert.True( NrTSingleton<CTerritoryEdit>.Instance.IsEditMode );

		Drag( NrTSingleton<CTerritory>.Instance.GetBuilding( building ).buildingObj, to );
		Assert.True( NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding );
		Press( UIFormManager.Instance.FindUIForm<EditModeDlg>( "EditMode_New3" ), button );
		Yes();

		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		return NrTSingleton<CTerritory>.Instance.GetBuilding( building ).cell;
	}

	/// <summary>
	/// In edit mode the barracks, tapped and sent to the list by its one-move button, is chosen on
	/// the list and dragged by the finger from the list onto the map, where it stands after the save.
	/// </summary>
	[Fact]
	public void AStoredBuildingIsDraggedFromEditModesListOntoTheMap()
	{
		Press( Main, "Button_EditMode" );
		EditModeDlg edit = UIFormManager.Instance.FindUIForm<EditModeDlg>( "EditMode_New3" );
		CTerritoryBuilding barracks = NrTSingleton<CTerritory>.Instance.GetBuilding( 7L );
		// The map panned over the barracks and the free ground beside it, as the player looks.
		GlobalFunc.GetCamera().MoveCamera( 22f, 8f );
		AttackJobTests.Tap( barracks.buildingObj.Pos + new Vector3( 0.5f, 0f, 0.5f ) );
		Press( edit, "BottomArea", "Button_OneMove" );
		Assert.Equal( Vector3.zero, barracks.buildingObj.Pos );

		// The list's item pressed, then the finger put on the list (the screen's foot, under the
		// list panel's top) and moved onto the map.
		Press( edit, "BottomArea", "BuildingListDragPanel", "Building01" );
		Finger( new Vector2( 640f, 100f ), OnScreen( new Vector3( 24.5f, 0f, 14.5f ) ) );
		Assert.Equal( new Vector3( 23f, 0f, 13f ), barracks.buildingObj.Pos );

		Press( edit, "BottomArea", "Button_Save" );
		Yes();
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		Assert.Equal( new[] { 23, 13 }, new[] { barracks.cell.X, barracks.cell.Y } );
	}

	[Fact]
	public void TheShopsCastleTabExtendsTheTerritoryToTheNextMapOnTheServersAnswer()
	{
		int rice = NrTSingleton<CTerritory>.Instance.GetRice();
		Assert.False( NrTSingleton<TerritoryMap>.Instance.GetCell( 45, 45 ).IsInside() );
		// Entered after the treasure tab and the army tab, each tab showing its list. Exit: back
		// on the first map, as saved, from where the castle tab enters again.
		EnterTheExtension( "Treasure", "Army", "Castle" );
		Press( UIFormManager.Instance.FindUIForm<EditModeDlg>( "EditMode_New3" ), "Button_Exit" );
		Yes();
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		Assert.Equal( 1, NrTSingleton<CTerritory>.Instance.GetMapUniq() );

		EnterTheExtension();
		Press( UIFormManager.Instance.FindUIForm<EditModeDlg>( "EditMode_New3" ), "Button_Save" );
		Yes();
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		Assert.Equal( 2, NrTSingleton<CTerritory>.Instance.GetMapUniq() );
		Assert.True( NrTSingleton<TerritoryMap>.Instance.GetCell( 45, 45 ).IsInside() );
		Assert.Equal( rice - 100, NrTSingleton<CTerritory>.Instance.GetRice() );
	}

	static void EnterTheExtension( params string[] tabs )
	{
		Press( Main, "Button_Market" );
		BuildSelectDlg shop = UIFormManager.Instance.FindUIForm<BuildSelectDlg>( "BuildSelect_New4" );
		foreach ( string tab in tabs )
		{
			Press( shop, "Checkbox_" + tab );
			Assert.True( NkUtil.GetChild( shop.UIObject.transform, "Button_" + tab ).gameObject.activeInHierarchy );
		}
		Press( shop, "Castle02" );
		Assert.Equal( "Extend the territory", Box.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "Extend the territory to this castle? Place your buildings on the new map, then save.", Box.GetControl<UILabel>( "Label_Contents" ).text );
		Yes();
		Assert.Equal( Scene.Type.EXTENSION, Scene.CurScene );
	}

	[Fact]
	public void TheMarketMakesThePressedGoodFromItsMaterialsAndBuysItForRice()
	{
		int rice = NrTSingleton<CTerritory>.Instance.GetRice();
		Press( Choose( 6L ), "Btn_Market", "Sprite_BtnFrame" );
		MarketDlg market = UIFormManager.Instance.FindUIForm<MarketDlg>( MarketDlg.PREFNAME );
		GameObject good = NkUtil.GetChild( market.UIObject.transform, "Grid_Goods" ).GetChild( 0 ).gameObject;
		good.SendMessage( "OnClick" );
		Press( market, "RandomMarket", "Button_Start" );

		Assert.Equal( 1, NrTSingleton<Inventory>.Instance.GetItemNum( 1, 1 ) );
		Assert.Equal( 2, NrTSingleton<Inventory>.Instance.GetItemNum( 2, 1 ) );

		good.SendMessage( "OnClick" );
		Press( market, "RandomMarket", "Button_BuyGold" );
		Assert.Equal( 2, NrTSingleton<Inventory>.Instance.GetItemNum( 1, 1 ) );
		Assert.Equal( rice - 50, NrTSingleton<CTerritory>.Instance.GetRice() );
	}

	/// <summary> The mailbox opened from the main screen and the receive button of the stand-in's mail pressed (the button). </summary>
	internal static Transform ReceiveTheMail( long mailID )
	{
		Press( Main, "Button_Mail" );
		MailBoxDlg mail = UIFormManager.Instance.FindUIForm<MailBoxDlg>( "Mail_New" );
		Press( mail, "01.Checkbox_receive" );
		foreach ( Transform row in NkUtil.GetChild( mail.UIObject.transform, "MailListgrid" ) )
		{
			Transform receive = NkUtil.GetChild( NkUtil.GetChild( row, "btnReceiveMail" ), "Btn_ReceiveItem" );
			if ( mailID.Equals( receive.GetComponent<UIButtonEx>().data ) )
			{
				receive.gameObject.SendMessage( "OnClick" );
				Frames( 30 );
				return receive;
			}
		}
		Frames( 30 );
		return null;
	}

	[Fact]
	public void AFriendOnTheFriendListIsVisitedAndReturnGoesHome()
	{
		Press( Main, "Button_Friend" );
		Transform friend = NkUtil.GetChild( UIFormManager.Instance.FindUIForm<FriendListDlg>( "FriendList_New" ).UIObject.transform, "List01" );
		Assert.Equal( "neighbour", NkUtil.GetChild( friend, "Label_Name" ).GetComponent<UILabel>().text );
		friend.gameObject.SendMessage( "OnClick" );
		Press( UIFormManager.Instance.FindUIForm<FriendSubMenuDlg>( "FriendSubMenu_New" ), "Button_MoveFriend" );
		Frames( 30 );
		Assert.Equal( Scene.Type.VISIT_TERRITORY, Scene.CurScene );
		Assert.Equal( 10002, NrTSingleton<CVisitTerritory>.Instance.UID );

		Press( Main, "Button_Return" );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	[Fact]
	public void ANaturalObjectIsDemolishedFromItsMenuForItsCostInRice()
	{
		int rice = NrTSingleton<CTerritory>.Instance.GetRice();
		// The map panned to the tree and a tap on it, which opens its menu.
		GlobalFunc.GetCamera().MoveCamera( 21f, 6f );
		AttackJobTests.Tap( new Vector3( 21f, 0f, 6f ) );
		Press( UIFormManager.Instance.FindUIForm<SelectBuildingDlg>( "SelectBuilding" ), "Btn_Demolish", "Sprite_BtnFrame" );
		Assert.Equal( "Demolish", Box.GetControl<UILabel>( "Label_Title" ).text );
		Assert.Equal( "Demolish this for 100 rice? It takes 1 min.", Box.GetControl<UILabel>( "Label_Contents" ).text );
		Yes();

		Assert.Equal( CTerritoryBuilding.Status.REMOVEING, NrTSingleton<CTerritory>.Instance.GetBuilding( 9L ).status );
		Assert.Equal( rice - 100, NrTSingleton<CTerritory>.Instance.GetRice() );
	}

	[Fact]
	public void ABuildingUnderConstructionIsFinishedNowForCashAndRefusedWithTheShopsOfferWhenTheCashIsShort()
	{
		// No cash: the worker's own offer of the shop, declined.
		int cash = NrTSingleton<CUser>.Instance.Cash;
		NrTSingleton<CUser>.Instance.Cash = 0;
		Press( Choose( 5L ), "Btn_UseCash", "Sprite_BtnFrame" );
		Assert.Equal( "You do not have enough jade. Go to the shop?", Box.GetControl<UILabel>( "Label_Contents" ).text );
		Press( Box, "Button_No" );
		Assert.True( NrTSingleton<CTerritory>.Instance.GetBuilding( 5L ).IsBuilding() );

		NrTSingleton<CUser>.Instance.Cash = cash;
		Press( Choose( 5L ), "Btn_UseCash", "Sprite_BtnFrame" );
		Assert.False( NrTSingleton<CTerritory>.Instance.GetBuilding( 5L ).IsBuilding() );
		Assert.Equal( cash - 1, NrTSingleton<CUser>.Instance.Cash );
	}

	/// <summary>
	/// The camp's upgrade, whose 1100 wood the player's 1000 (no job of these tests spends wood) do
	/// not cover: the offer of jade for the 100 short accepted, the jade, the rice and all the wood
	/// taken and the upgrade running; finished now with jade, the camp stands at level 2.
	/// </summary>
	[Fact]
	public void AnUpgradeShortOfWoodIsPaidWithJadeForTheRestAndFinishedWithJade()
	{
		CTerritory territory = NrTSingleton<CTerritory>.Instance;
		int rice = territory.GetRice();
		int cash = NrTSingleton<CUser>.Instance.Cash;
		Assert.Equal( 1000, territory.GetTree() );
		TerritoryBuildTests.PressInMenu( 8L, "Btn_Extend" );
		Press( UIFormManager.Instance.FindUIForm<BuildingUpgradeInfoDlg>( "BuildingUpgradeInfo3_New" ), "Button_Amount2" );
		CashNoticeDlg offer = UIFormManager.Instance.FindUIForm<CashNoticeDlg>( "CashNotice_New" );
		Assert.Equal( new[] { "Not enough rice or wood", "100 more wood is needed. Use jade for it?" }, new[] { offer.GetControl<UILabel>( "Label_Title" ).text, offer.GetControl<UILabel>( "Label_Contents" ).text } );
		Press( offer, "Button_Yes" );

		Assert.Equal( CTerritoryBuilding.Status.EXTENDING, territory.GetBuilding( 8L ).status );
		Assert.Equal( new[] { rice - 600, 0, cash - 1 }, new[] { territory.GetRice(), territory.GetTree(), NrTSingleton<CUser>.Instance.Cash } );
		// The main screen's jade counter, its count of a second run, reads what is left.
		Frames( 100 );
		Assert.Equal( string.Format( "{0:N0}", cash - 1 ), NkUtil.GetChild( NkUtil.GetChild( Main.UIObject.transform, "Cash" ), "Label_Cash" ).GetComponent<UILabel>().text );
		TerritoryBuildTests.PressInMenu( 8L, "Btn_UseCash" );
		Assert.Equal( new object[] { 2, CTerritoryBuilding.Status.BUILDED }, new object[] { territory.GetBuilding( 8L ).level, territory.GetBuilding( 8L ).status } );
	}

	[Fact]
	public void ATowerTurnsWhileItsRotateButtonIsHeldAndTheTurnIsSentOnRelease()
	{
		CTerritoryBuilding tower = NrTSingleton<CTerritory>.Instance.GetBuilding( 10L );
		Choose( 10L );
		GameObject left = NkUtil.GetChild( NkUtil.GetChild( tower.buildingObj.baseGO.transform, "Btn_attack_fov_button" ), "Button1" ).gameObject;

		left.SendMessage( "OnPress", true );
		Thread.Sleep( 250 );
		Frames( 1 );
		left.SendMessage( "OnPress", false );
		Thread.Sleep( 150 );
		Frames( 1 );

		Assert.InRange( tower.subkind, 10, 30 );

		// The stand-in keeps the turn: edit mode's exit answers the turns as saved.
		Press( Main, "Button_EditMode" );
		Press( UIFormManager.Instance.FindUIForm<EditModeDlg>( "EditMode_New3" ), "Button_Exit" );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		Assert.InRange( NrTSingleton<CTerritory>.Instance.GetBuilding( 10L ).subkind, 10, 30 );
	}
}
