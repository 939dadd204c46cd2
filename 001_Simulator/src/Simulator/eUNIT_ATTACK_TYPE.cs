namespace Simulator
{
	/// <summary>
	/// How a unit type (NrUnitInfo.Type, the GameDef.eUnitType values) takes part in a fight:
	/// soldiers (melee) and generals (range) share threat with the allies near them, buildings
	/// (support) and mechanics (construction) keep it.
	/// </summary>
	public enum eUNIT_ATTACK_TYPE
	{
		Melee = GameDef.eUnitType.Soldier,
		Range = GameDef.eUnitType.General,
		Support = GameDef.eUnitType.Building,
		Construction = GameDef.eUnitType.Mechanic,
	}
}
