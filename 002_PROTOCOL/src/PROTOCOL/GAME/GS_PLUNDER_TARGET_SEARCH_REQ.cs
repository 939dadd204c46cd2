/*
 * Three longs, an int Type and an ID char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_TARGET_SEARCH_REQ
	{
		public long UID;
		public long DefenseUIDX;
		public long PlunderID;
		public int Type;
		[Length(21)]
		public char[] ID;
	}
}
