/*
 * OTP request with user serial, auth platform, 6-sized world type (LENGTH_WORLD_TYPE), user ID and
 * extra type.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_OTP_Auth_Set_REQ
	{
		public long userSN;

		public int authplatform;

		[Length(6)]
		public string worldType;

		[Length(129)]
		public string userID;

		public OTP_EXTRATYPE ExtraType;
	}
}
