/*
 * Holds a mail id, subtract type and amount, and long build and work ids.
 */
namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_BUILD_REQ
	{
		public long mailID;
		public int timeSubtractType;
		public int timeSubtract;
		public long buildID;
		public long workID;
	}
}
