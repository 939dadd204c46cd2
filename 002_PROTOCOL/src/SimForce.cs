/// <summary>
/// The kinds of object on the battle's minimap, numbered as the unit table's types. CONTROLLABLE
/// is the building: its icon stays where it was put and, for another player's, leaves a ghost
/// in the fog once seen.
/// </summary>
public class SimForce
{
	public enum TYPE
	{
		CONTROLLABLE = (int)GameDef.eUnitType.Building,
	}
}
