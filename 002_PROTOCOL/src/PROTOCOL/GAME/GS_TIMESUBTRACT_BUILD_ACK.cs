/*
 * Holds a result, int build and work ids, and a long new completion time.
 */
namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_BUILD_ACK
	{
		public int result;
		public int buildID;
		public int workID;
		public long new_completeTime;
	}
}
