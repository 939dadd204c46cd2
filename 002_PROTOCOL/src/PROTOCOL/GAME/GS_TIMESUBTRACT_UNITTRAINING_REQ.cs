/*
 * Holds a mail id, subtract type and amount, and a long build id.
 */
namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_UNITTRAINING_REQ
	{
		public long mailID;
		public int timeSubtractType;
		public int timeSubtract;
		public long buildID;
	}
}
