/*
 * Room ID, sender UID, then three Length(21) char arrays: sender, receiver and password.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_INVITE_REQ
	{
		public int i32RoomID;
		public long i64SendUID;
		[Length(21)]
		public char[] SendNick;
		[Length(21)]
		public char[] RecvNick;
		[Length(21)]
		public char[] Password;
	}
}
