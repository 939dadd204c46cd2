/*
 * Asks the server to check a 37-sized auth key for a user serial.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_AuthkeyCheck_REQ
	{
		public long userSN;

		[Length(37)]
		public string authkey;
	}
}
