namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Asks for the notice and event board flags; it has no body.
	/// </summary>
	public struct SU_Board_PGList_REQ
	{
	}
}
