/*
 * Loads the tower unit table from the game's resources and checks the units that MakeTowerUnit
 * places in a bonus watchtower.
 */
using System.IO;
using BaseTable;
using ValtaNix;
using Xunit;

public class TerritoryTests
{
	[Fact]
	public void AWatchtowerHoldsTheTwoUnitsThatItsLevelsRowOfTheTowerUnitTableNames()
	{
		string path = Path.Combine(UnityEngine.EngineLoop.ResourcesPath, "ndt", "towerunit.txt");
		Assert.True(NDataGenericLoader.Load(path, NrTSingleton<TableTowerUnitInfo>.Instance, () => new NrTowerUnitInfo(), false));

		CTerritoryTowerData tower = new CTerritoryTowerData((int)TerritoryDef.BUILDING_KIND.BONUS_WATCHTOWER, 2, 10, 12);
		tower.MakeTowerUnit();

		// The expected kind 1005 and level 1 come from that file's row.
		Assert.Equal(2, tower.Count());
		Assert.All(tower.units, unit => Assert.Equal(1005, unit.kind));
		Assert.All(tower.units, unit => Assert.Equal(1, unit.level));
	}
}
