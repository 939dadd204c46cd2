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
			// As in a new process: the tables and territory an earlier test loaded go.
			new LoginJobTests().Dispose();
			LoginJobTests.Start( "1111", 400 );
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

	internal static void Press( UIForm form, string control )
	{
		NkUtil.GetChild( form.UIObject.transform, control ).gameObject.SendMessage( "OnClick" );
		Frames( 30 );
	}

	/// <summary> Yes on the message box that stands, as the player taps it. </summary>
	internal static void Yes()
	{
		foreach ( UIForm box in UIFormManager.Instance.FindUIFormList<MessageBoxDlg>() )
		{
			if ( box.Visible )
			{
				Press( box, "Button_Yes" );
				return;
			}
		}
		Assert.True( false, "no message box stands" );
	}

	/// <summary> A building picked up and dropped on another cell, as the move test drags it. </summary>
	internal static void Drag( TBuildingObj building, Vector3 to )
	{
		NrTSingleton<TSelectBuildingManager>.Instance.SelectBuilding( building );
		building.Select();
		NrTSingleton<TSelectBuildingManager>.Instance.Drag( to );
		Thread.Sleep( 1000 * (int)Mathf.Ceil( NrTSingleton<TSelectBuildingManager>.Instance.BuildingMovetime ) );
		NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
		Frames( 5 );
	}

	internal static MainDlg Main
	{
		get { return UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" ); }
	}

	[Fact]
	public void EditModeFromTheMainScreenSavesAMovedBuildingAndGoesBackToTheTerritory()
	{
		Press( Main, "Button_EditMode" );
		Assert.Equal( Scene.Type.TERRITORY_EDIT, Scene.CurScene );
		Assert.True( NrTSingleton<CTerritoryEdit>.Instance.IsEditMode );

		Drag( NrTSingleton<CTerritory>.Instance.GetBuilding( 3L ).buildingObj, new Vector3( 9.5f, 0f, 20.5f ) );
		Assert.True( NrTSingleton<CTerritoryEdit>.Instance.IsMovedBuilding );
		Press( UIFormManager.Instance.FindUIForm<EditModeDlg>( "EditMode_New3" ), "Button_Save" );
		Yes();

		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
		MapCell cell = NrTSingleton<CTerritory>.Instance.GetBuilding( 3L ).cell;
		Assert.Equal( new[] { 8, 19 }, new[] { cell.X, cell.Y } );
	}
}
