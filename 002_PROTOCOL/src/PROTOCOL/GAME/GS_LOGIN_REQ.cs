/*
 * An ID char array, a long UserSN and an int PlatformType, plus two char arrays declared
 * Length(65).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_LOGIN_REQ
	{
		[Length(21)]
		public char[] ID;
		public long UserSN;
		public int PlatformType;
		[Length(65)]
		public char[] Authkey;
		[Length(65)]
		public char[] DeviceToken;
	}
}
