/*
 * Member insert request: user serial, platform and auth platform, device ID, uid and 65-sized pwd.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Insert_REQ
	{
		public long userSN;

		public int nPlatForm;

		public int authPlatform;

		[Length(129)]
		public string deviceID;

		[Length(129)]
		public string uid;

		[Length(65)]
		public string pwd;
	}
}
