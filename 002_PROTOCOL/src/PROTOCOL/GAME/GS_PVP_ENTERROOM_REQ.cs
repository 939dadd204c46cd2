/*
 * Carries a room ID, a chosen general and its nation byte, and a Length(21) Password char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_ENTERROOM_REQ
	{
		public int i32RoomID;
		public int i32SelectGeneral;
		public byte bySelectGeneral_Nation;
		[Length(21)]
		public char[] Password;
	}
}
