/*
 * Auto-login request: user serial, auth key (37, as LENGTH_AUTH_KEY), client version, and
 * extra-data section and column (65 each).
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_AUTO_LOGIN_REQ
	{
		public long userSN;

		[Length(37)]
		public string authkey;

		public int clientVersion;

		[Length(65)]
		public string extraDataSection;

		[Length(65)]
		public string extraDataColumn;
	}
}
