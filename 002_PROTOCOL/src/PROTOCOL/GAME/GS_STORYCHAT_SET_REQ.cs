/*
 * Holds user and chat ids, a level, a Length(21) nickname and a Length(201) message char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_STORYCHAT_SET_REQ
	{
		public long UID;
		public long ChatID;
		public short UserLevel;
		[Length(21)]
		public char[] szNickName;
		[Length(201)]
		public char[] szCharMsg;
	}
}
