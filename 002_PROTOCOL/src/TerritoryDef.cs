/// <summary>
/// Building kinds of the territory by their roles, the same codes as GameDef's KIND_ constants.
/// </summary>
public static class TerritoryDef
{
	public enum BUILDING_KIND
	{
		SOLIDERMAKE = GameDef.KIND_BARRACK,
		SPECIAL_SOLIDIER_PRODUCTION_FACILITY = GameDef.KIND_TEMPLE,
		THE_ENGINEER_WORKSHOP = GameDef.KIND_FORGE,
		COMBAT_SOLIDER_PRODUCTION_FACILITY = GameDef.KIND_HORSEHOUSE,
		MED_CAMP = GameDef.KIND_CAVALRYCAMP,
		RESOURCE_MILL = GameDef.KIND_MILL,
		BONUS_WATCHTOWER = GameDef.KIND_WATCHTOWER,
		BONUS_DOG = GameDef.KIND_DOGHOUSE,
	}

	/// <summary>
	/// A trap's subkind: above DEFAULT it is linked to an input tower.
	/// </summary>
	public enum BUILDING_SUBKIND
	{
		DEFAULT = 0,
	}
}
