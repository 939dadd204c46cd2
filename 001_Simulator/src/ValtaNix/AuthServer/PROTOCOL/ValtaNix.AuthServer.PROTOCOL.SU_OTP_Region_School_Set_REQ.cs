/*
 * Request with user serial, school ID, auth level, world ID and 129-sized nickname.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_OTP_Region_School_Set_REQ
	{
		public long userSN;

		public int schoolID;

		public int authLevel;

		public int worldID;

		[Length(129)]
		public string nickName;
	}
}
