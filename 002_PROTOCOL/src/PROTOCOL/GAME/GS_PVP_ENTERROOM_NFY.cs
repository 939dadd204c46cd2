/*
 * Holds a result code, the entering UID, a Length(5) slot array that starts null, and room
 * settings: battle type, map kind, capacity and room ID.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_ENTERROOM_NFY
	{
		public int i32Result;
		public long i64EnterUserUID;
		[Length(5)]
		public PVP_USER_INFO[] SlotInfo;
		public byte byBattleType;
		public int i32GroundMapKind;
		public int i32MaxRoomUser;
		public int i32RoomID;
	}
}
