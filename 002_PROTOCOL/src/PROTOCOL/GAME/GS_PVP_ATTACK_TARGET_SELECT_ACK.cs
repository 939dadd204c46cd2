/*
 * A server frame, an owner UID, a short build ID and an aggro count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ATTACK_TARGET_SELECT_ACK
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
		public short i16BuildID;
		public int i32AggroCnt;
	}
}
