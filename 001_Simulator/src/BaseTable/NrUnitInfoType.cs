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
	}
}
