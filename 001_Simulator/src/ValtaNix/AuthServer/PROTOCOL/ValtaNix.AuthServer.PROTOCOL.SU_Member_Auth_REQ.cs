/*
 * Member auth request by auth platform, device ID, uid and a 65-sized pwd.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Auth_REQ
	{
		public int authPlatform;

		[Length(129)]
		public string deviceID;

		[Length(129)]
		public string uid;

		[Length(65)]
		public string pwd;
	}
}
