/*
 * A guild name as a Length(11) char array, a score, a target user count and the target guild ID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_MATCHINGINFO_GET_ACK
	{
		[Length(11)]
		public char[] strGuildName;
		public int i32SiegeBattleSocre;
		public int i32TargetUserCnt;
		public long i64TargetGuildID;
	}
}
