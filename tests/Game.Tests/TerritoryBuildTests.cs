using UnityEngine;
using Xunit;

/// <summary>
/// Building in the territory from the controls a person presses, after the login as the Player does
/// it, against the game stand-in's territory (gamedata.txt): a palace, a farm, a warehouse, a lumber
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
}
