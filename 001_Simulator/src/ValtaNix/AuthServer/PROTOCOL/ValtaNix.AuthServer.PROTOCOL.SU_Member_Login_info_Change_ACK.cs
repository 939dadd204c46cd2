/*
 * Reply with an int result and the user serial number.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Login_info_Change_ACK
	{
		public int result;

		public long userSN;
	}
}
