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
		MAX
	}
}
