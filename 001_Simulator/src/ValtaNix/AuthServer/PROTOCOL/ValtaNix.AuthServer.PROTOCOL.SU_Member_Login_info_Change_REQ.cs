/*
 * Change request carrying user serial, auth platform, uid and a 65-sized pwd.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Login_info_Change_REQ
	{
		public long userSN;

		public int authplatform;

		[Length(129)]
		public string uid;

		[Length(65)]
		public string pwd;
	}
}
