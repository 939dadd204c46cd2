/*
 * Has the same fields as GS_UNIT_TRAINING_CASH_COMPLETE_ACK except cash: a build id, times,
 * Length(30) kind and count arrays, and a unit count.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_COMPLETED_NFY
	{
		public long buildID;
		public long latestTrainingCompleted;
		public long beginTrainingTime;
		[Length(30)]
		public int[] unitKind_training;
		[Length(30)]
		public int[] unitNum_training;
		public int unitNum;
	}
}
