/*
 * Holds a team ID, a user UID and a nickname char array of declared length 21.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.COMMON
{
	public class OBSERVE_USER_INFO
	{
		public int i32UsersTeamID;
		public long i64UID;
		[Length(21)]
		public char[] NickName;
	}
}
