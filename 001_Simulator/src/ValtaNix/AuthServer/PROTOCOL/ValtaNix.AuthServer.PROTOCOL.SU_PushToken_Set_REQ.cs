/*
 * Sets a 513-sized push token for a user serial, with a 41-sized hash ID.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_PushToken_Set_REQ
	{
		public long userSN;

		[Length(41)]
		public string hashID;

		[Length(513)]
		public string pushToken;
	}
}
