/*
 * Login reply combining the SU_AuthkeyCheck_ACK fields, the patch flag, extra data, last connected
 * world and character, and CBT rating and record fields. In COMMAND, SU_LOGIN_ACK directly follows
 * both the manual and auto login requests.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_LOGIN_ACK
	{
		public long userSN;

		public int masterlevel;

		[Length(37)]
		public string authkey;

		public int authPlatformType;

		public bool needClientPatch;

		public int extraDataLength;

		[Length(5121)]
		public string extraDataContext;

		public int lastConnectWorldID;

		public int lastConnectCharID;

		[Length(129)]
		public string lastConnectCharName;

		public int lastConnectCharLevel;

		public bool isCBTUser;

		public int CBT_Rating;

		public int CBT_PVPCount;

		public int CBT_WinCount;

		public int CBT_Grade;
	}
}
