/*
 * Sender UID, invite flag, Length(21) Password and SendNick char arrays, then the room ID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_INVITE_ACK
	{
		public long i64SendUID;
		public int InviteFlag;
		[Length(21)]
		public char[] Password;
		[Length(21)]
		public char[] SendNick;
		public int i32RoomID;
	}
}
