/*
 * A short channel ID, a long i64ChiedUID, a room ID and a byte battle type.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BATTLESTART_NFY
	{
		public short i16MoveChannelID;
		public long i64ChiedUID;
		public int i32RoomID;
		public byte byBattleType;
	}
}
