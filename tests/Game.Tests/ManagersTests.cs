/*
 * Checks CampUnitTool.arrange, which spreads a share over a camp's other troops, and how the
 * camera controller places selected units around a group move's destination.
 */
using System.Collections.Generic;
using PROTOCOL.COMMON;
using UnityEngine;
using Xunit;

public class ManagersTests
{
	[Fact]
	public void ACampSliderLeavesEachOtherTroopOnePercentAndSharesTheRestByTheirRates()
	{
		List<CampUnitData> kOthers = new List<CampUnitData> { new CampUnitData( 1004, 60 ), new CampUnitData( 1005, 20 ) };
		CampUnitTool.arrange( kOthers, 42 );
		// There are 42 to share. Each troop keeps 1, leaving 40, which splits 60:20 into 30 and
		// 10, giving 31 and 11.
		Assert.Equal( 31, kOthers[0].rate );
		Assert.Equal( 11, kOthers[1].rate );

		List<CampUnitData> kUnset = new List<CampUnitData> { new CampUnitData( 1004, 0 ), new CampUnitData( 1005, 0 ) };
		// With both rates at 0 and only 2 to share, each troop gets just its 1.
		CampUnitTool.arrange( kUnset, 2 );
		Assert.Equal( 1, kUnset[0].rate );
		Assert.Equal( 1, kUnset[1].rate );
	}

	[Fact]
	public void AGroupMoveStandsTheSelectedUnitsInASquareAroundTheDestination()
	{
		MainCameraController kCamera = new GameObject( "Main Camera" ).AddComponent<MainCameraController>();
		GameObject[] kUnits = new GameObject[4];
		for ( int i = 0; i < kUnits.Length; ++i )
		{
			kUnits[i] = new GameObject( "Unit" + i );
			kCamera.Add_SelectGameObj( kUnits[i] );
		}
		Vector3 kDest = new Vector3( 10f, 0f, 10f );

		// Four selected units with spacing 2 stand at offsets of ±1 in a 2×2 square, in selection
		// order. A unit that is not selected goes to the destination itself.
		Assert.Equal( new Vector3( 9f, 0f, 9f ), kCamera.GetUnitGroupMovePos( kUnits[0], kDest, 2f ) );
		Assert.Equal( new Vector3( 11f, 0f, 11f ), kCamera.GetUnitGroupMovePos( kUnits[3], kDest, 2f ) );
		Assert.Equal( kDest, kCamera.GetUnitGroupMovePos( new GameObject( "Other" ), kDest, 2f ) );
	}
}
