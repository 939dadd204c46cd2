/// <summary>
/// The PvP battle type carried in the byBattleType/ByBattleType fields of the match and result
/// packets.
/// </summary>
public enum BATTLE_TYPE
{
	RANDOM = 0,
	GUILD,
	GUILD_ANNIHILATION,
	CUSTOM,
}
