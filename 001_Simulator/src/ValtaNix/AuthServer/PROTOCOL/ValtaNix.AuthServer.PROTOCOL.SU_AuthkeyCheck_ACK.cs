/*
 * Auth key check reply: user serial, master level, 37-sized auth key and auth platform.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_AuthkeyCheck_ACK
	{
		public long userSN;

		public int masterlevel;

		[Length(37)]
		public string authkey;

		public int authPlatform;
	}
}
