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
		/// The PvP tutorial actions and the quest rewards' PvP characters look their units up in the
		/// RTS table.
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
		/// The general help dialog's names for the table it is opened with (the only type it holds):
		/// the siege table shows the general's siege skill, the RTS (PvP) table its first skill.
		/// </summary>
		GENERAL = SIEGE,
		SOLDIER = RTS,
	}
}
