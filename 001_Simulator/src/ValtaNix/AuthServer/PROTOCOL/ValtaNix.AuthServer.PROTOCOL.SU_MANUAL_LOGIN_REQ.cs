/*
 * Manual login request with user ID, password, platforms, device ID, client version and extra-data
 * keys; pwd is sized 65 like LENGTH_USER_PW_SHA, not LENGTH_USER_PW (41).
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_MANUAL_LOGIN_REQ
	{
		[Length(129)]
		public string userID;

		[Length(65)]
		public string pwd;

		public int authPlatform;

		public int platform;

		[Length(129)]
		public string deviceID;

		public int clientVersion;

		[Length(65)]
		public string extraDataSection;

		[Length(65)]
		public string extraDataColumn;
	}
}
