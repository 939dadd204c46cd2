namespace BaseTable
{
	public enum NrUnitInfoType
	{
		SIEGE,
		RTS,
		USEMAP,
		/// <summary>
		/// MAX is 3, the number of kinds listed before it.
		/// </summary>
		MAX,
		/// <summary>
		/// The names the territory and the older battle use for the plain (siege) unit table.
		/// </summary>
		NORMAL = SIEGE,
		Normal = SIEGE,
		NONE = SIEGE,
		UnitField = SIEGE,
		None = SIEGE,
		/// <summary>
		/// The PvP units are the RTS table (pvpunitinfo.txt loads as RTS).
		/// </summary>
		PVP = RTS,
		/// <summary>
		/// The PvP tutorial actions, the lobby and the PvP rewards look their units up in the RTS table.
		/// </summary>
		Code = RTS,
		BUILDING = RTS,
		TYPE_PVP_CHARACTER = RTS,
		/// <summary>
		/// The territory screens, the castle defence result and the NPC (quest reward) units read the
		/// siege table.
		/// </summary>
		BASE = SIEGE,
		KIND = SIEGE,
		CastleDefence = SIEGE,
		NPC = SIEGE,
		TYPE_NPC_AI_HUMAN_LEFT = SIEGE,
		/// <summary>
		/// The help dialog tells a general from a soldier by these; neither names a table.
		/// </summary>
		GENERAL = MAX + 1,
		SOLDIER,
	}
}
