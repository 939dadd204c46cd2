namespace Protocol.PVP
{
	/// <summary>
	/// How a PvP reinforcement is asked for (GS_PVP_REINFORCEMENT_SET_REQ.Type).
	/// </summary>
	public enum eREINFORCEMENT_TYPE : short
	{
		REINFORCE_NORMAL = 0,
	}
}
