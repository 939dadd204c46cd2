/*
 * A byte apply flag, a long UID and a NickName char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_SB_APPLY_SET_ACK
	{
		public byte byIsSiegeBattleApply;
		public long i64UID;
		[Length(21)]
		public char[] NickName;
	}
}
