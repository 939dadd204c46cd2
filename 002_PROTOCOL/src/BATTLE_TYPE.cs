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
	/// <summary>
	/// The types PVP_MakeRoomDlg creates rooms with: a room on a normal map is 3 against 3, the
	/// free battle (E_PVP_BattleType.eFreeBattle, as the result names it and the normal maps'
	/// achievements count it); a room on a custom (usemap) map is 2 against 2 and is type 4, the
	/// one whose slots CPvproom lays out from the usemap tables.
	/// </summary>
	FORCE_3VS3 = (int)GameDef.E_PVP_BattleType.eFreeBattle,
	FORCE_2VS2 = 4,
}
