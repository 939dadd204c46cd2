/*
 * One page of rooms: map type, current and max page, and a Length(10) PVP_ROOM_INFO array that
 * starts null.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_ROOMLIST_ACK
	{
		public byte byMapType;
		public int i32CurPage;
		public int i32MaxPage;
		[Length(10)]
		public PVP_ROOM_INFO[] sRoomInfos;
	}
}
