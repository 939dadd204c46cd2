/*
 * Holds chat and user ids, a short level and a nickname char array tagged Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_STORYCHAT_LIKE_SET_REQ
	{
		public long ChatID;
		public long UserID;
		public short UserLevel;
		[Length(21)]
		public char[] szNickName;
	}
}
