/// <summary>
/// The user's action flags that the NPC guide reads (CUser.GetActionFlag ids).
/// </summary>
public static class NrCharUser
{
	/// <summary>
	/// No id of the server's flags is known for single mode: 0, which GetActionFlag always counts
	/// as set.
	/// </summary>
	public enum eActionFlag
	{
		SingleMode,
	}
}
