/*
 * Map kind, a Length(5) UserInfos array that starts null, a short PvpMapKind, random seed and room
 * ID.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_USERS_BATTLEINFO_NFY
	{
		public int GroundMapKind;
		[Length(5)]
		public PVP_USER_INFO[] UserInfos;
		public short PvpMapKind;
		public int i32RandSeed;
		public int i32RoomId;
	}
}
