namespace ValtaNix.AuthServer.PROTOCOL
{
	/// <summary>
	/// Tells the auth server that the client is done with it; it has no body.
	/// </summary>
	public struct SU_Auth_End_NFY
	{
	}
}
