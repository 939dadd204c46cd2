namespace BaseTable
{
	/// <summary>
	/// SIEGE, RTS and USEMAP are 0 to 2, the same order as NrUnitInfoType.
	/// </summary>
	public enum NrBuildingInfoType
	{
		SIEGE,
		RTS,
		USEMAP
	}
}
