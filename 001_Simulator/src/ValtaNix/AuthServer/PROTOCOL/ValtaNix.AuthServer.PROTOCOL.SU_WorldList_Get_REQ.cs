/*
 * World list request carrying only the user serial number.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_WorldList_Get_REQ
	{
		public long userSN;
	}
}
