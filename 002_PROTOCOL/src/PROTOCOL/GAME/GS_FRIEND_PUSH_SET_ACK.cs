/*
 * Returns current cash and a long beacon push time.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_PUSH_SET_ACK
	{
		public int CurCash;
		public long BeaconPushTime;
	}
}
