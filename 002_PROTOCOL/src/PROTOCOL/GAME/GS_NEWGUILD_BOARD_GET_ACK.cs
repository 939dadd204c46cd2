/*
 * Two int counts, i32Cnt and i32PlunderResultCnt.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_BOARD_GET_ACK
	{
		public int i32Cnt;
		public int i32PlunderResultCnt;
	}
}
