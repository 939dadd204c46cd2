namespace PROTOCOL
{
	/// <summary>
	/// The byTeamType of a PvP room: NEW for the room the client rebuilds from a random or guild
	/// match.
	/// </summary>
	public enum TEAM_TYPE
	{
		NEW = 0,
	}
}
