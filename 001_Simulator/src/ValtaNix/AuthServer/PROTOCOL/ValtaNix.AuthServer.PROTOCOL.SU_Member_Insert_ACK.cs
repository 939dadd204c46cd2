/*
 * Insert reply returning the user serial number and auth key.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Insert_ACK
	{
		public long userSN;

		[Length(37)]
		public string authkey;
	}
}
