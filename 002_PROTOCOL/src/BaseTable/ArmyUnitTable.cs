namespace BaseTable
{
	/// <summary>
	/// Unit kinds of the shooting towers and the catapult, as the bullet views tell them apart.
	/// Where the kind list in GameDef has the unit, the value is its KIND_ code; the towers it
	/// has no kind for get values no unit has, so they never match.
	/// </summary>
	public static class ArmyUnitTable
	{
		public const int eCatapult = GameDef.KIND_CATAPULT;
		public const int eTurret = GameDef.KIND_TURRET;
		public const int eArrowTower = GameDef.KIND_TOWER01;
		public const int eCrossbowTower = GameDef.KIND_CROSSBOW;
		public const int eWatchTower = GameDef.KIND_WATCHTOWER;
		public const int eIceTower = GameDef.KIND_ICETOWER;
		public const int eFireWagonTower = GameDef.KIND_FIREWAGON;

		public const int eStoneTurret = -2;
		public const int eFireArrowTower = -3;
		public const int eSwampArchwizardTower = -4;
		public const int eMagicTower = -5;
		public const int eElectricityTower = -6;
	}
}
