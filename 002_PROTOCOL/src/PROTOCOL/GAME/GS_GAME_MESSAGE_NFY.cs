/*
 * Reports a message with frame sync, delay, type, sender UID and text of declared length 201.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_GAME_MESSAGE_NFY
	{
		public int i32FrameSync;
		public int i32MsgDelay;
		public int i32MsgType;
		public long i64UID;
		[Length(201)]
		public char[] msg;
	}
}
