/*
 * Sends a byte chat type, room, color, guild ID and a text array of declared length 201.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CHAT_REQ
	{
		public byte ChatType;
		public int RoomUnique;
		public int Color;
		public long i64GuildID;
		[Length(201)]
		public char[] ChatStr;
	}
}
