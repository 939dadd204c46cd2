/// <summary>
/// The mode of a PvP map achievement, sent as byBattleType of the map reward and map achieve
/// packets and read as the third part of the PvP battle reward table's key: 2 for a normal map,
/// 4 for an event (usemap) map.
/// </summary>
public enum ContentsMode
{
	Battle_Map = 2,
	PVP_EVENTMAP = 4,
}
