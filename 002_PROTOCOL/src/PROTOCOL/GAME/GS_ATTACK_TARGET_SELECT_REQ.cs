/*
 * Pairs a UID and short building ID with aggro count and frame sync.
 */
namespace PROTOCOL.GAME
{
	public class GS_ATTACK_TARGET_SELECT_REQ
	{
		public long i64UID;
		public short i16BuildID;
		public int i32AggroCnt;
		public int i32FrameSync;
	}
}
