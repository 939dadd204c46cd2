/*
 * Sends a message with UID, solo play int, frame sync, room ID and text of declared length 201.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_GAME_MESSAGE_REQ
	{
		public long i64UID;
		public int isSoloPlay;
		public int i32FrameSync;
		public int i32RoomID;
		[Length(201)]
		public char[] msg;
	}
}
