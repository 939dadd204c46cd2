/*
 * Holds a build id, training completion and begin times, Length(30) arrays of unit kinds and
 * counts, a unit count and cash.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_CASH_COMPLETE_ACK
	{
		public long buildID;
		public long latestTrainingCompleted;
		public long beginTrainingTime;
		[Length(30)]
		public int[] unitKind_training;
		[Length(30)]
		public int[] unitNum_training;
		public int unitNum;
		public int cash;
	}
}
