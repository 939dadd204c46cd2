/*
 * Holds a result, a long build id, and new training begin and completion times.
 */
namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_UNITTRAINING_ACK
	{
		public int result;
		public long buildID;
		public long beginTrainingTime_new;
		public long latestTrainingCompleted_new;
	}
}
