namespace BaseTable
{
	/// <summary>
	/// SIEGE, RTS and USEMAP are 0 to 2, the same order as NrUnitInfoType.
	/// </summary>
	public enum NrBuildingInfoType
	{
		SIEGE,
		RTS,
		USEMAP,
		/// <summary>
		/// The names the territory and the older battle use for the plain (siege) building table.
		/// </summary>
		NORMAL = SIEGE,
		Normal = SIEGE,
		NONE = SIEGE,
		BuildingField = SIEGE,
		None = SIEGE,
		ORIGINAL = SIEGE,
		Level = SIEGE,
		eBUILDINGINFOTYPE_NONE = SIEGE,
		/// <summary>
		/// The PvP tutorial actions and the lobby (outside battles) read the RTS building table.
		/// </summary>
		Code = RTS,
		Lobby = RTS,
	}
}
