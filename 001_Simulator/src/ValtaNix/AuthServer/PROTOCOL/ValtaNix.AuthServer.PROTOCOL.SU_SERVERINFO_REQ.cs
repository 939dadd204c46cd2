/*
 * Server info request carrying only the user serial number.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_SERVERINFO_REQ
	{
		public long userSN;
	}
}
