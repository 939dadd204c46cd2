/*
 * Battle type, a Length(5) slot array that starts null, room ID, map kind and map hash key.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_MATCHBATTLE_USERINFO_NFY
	{
		public byte byBattleType;
		[Length(5)]
		public PVP_USER_INFO[] SlotInfo;
		public int i32RoomID;
		public int i32GroundMapKind;
		public int i32MapHashKey;
	}
}
