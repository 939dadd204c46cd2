/*
 * Request carrying only a user serial number.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Login_Bypass_Sel_List_REQ
	{
		public long userSN;
	}
}
