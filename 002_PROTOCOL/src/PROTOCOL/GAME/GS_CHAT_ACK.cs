/*
 * Returns sender UID, sender name, message text of declared length 201, a long time and a chat
 * type.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CHAT_ACK
	{
		public long SenderUID;
		[Length(21)]
		public char[] SenderName;
		[Length(201)]
		public char[] Msg;
		public long iTime;
		public int ChatType;
	}
}
