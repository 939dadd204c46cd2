/*
 * A ground map kind, a UserInfos array of PVP_USER_INFO declared Length(5) and null until
 * assigned, then the map kind, random seed, battle type, map hash and room ID.
 */
using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_CPUBATTLE_ACK
	{
		public int GroundMapKind;
		[Length(5)]
		public PVP_USER_INFO[] UserInfos;
		public short PvpMapKind;
		public int i32RandSeed;
		public byte byBattleType;
		public int MapHash;
		public int i32RoomId;
	}
}
