/// <summary>
/// Texts of the "System" text table that the old battle shows by number: the warnings before a
/// battle's end and the notices of a destroyed building's buff.
/// </summary>
public enum TEXT_SYSTEM
{
	BATTLE_END_WARN2,
	BATTLE_END_WARN3,
	BATTLE_DESTROY_BUILDING_BUFFON1,
	BATTLE_DESTROY_BUILDING_BUFFON2,
}
