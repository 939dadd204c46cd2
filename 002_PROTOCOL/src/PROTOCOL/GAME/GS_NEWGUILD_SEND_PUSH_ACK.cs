/*
 * Three ints: result, sendPushCount and sendPushTime.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_SEND_PUSH_ACK
	{
		public int result;
		public int sendPushCount;
		public int sendPushTime;
	}
}
