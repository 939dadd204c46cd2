/*
 * Holds a result, build id, gold and horse amounts, completion and begin times, and unit kind and
 * count arrays tagged Length(30).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_START_ACK
	{
		public int result;
		public long buildID;
		public int gold;
		public int horse;
		public long latestTrainingCompleted;
		public long beginTrainingTime;
		[Length(30)]
		public int[] unitkind;
		[Length(30)]
		public int[] unitnum;
	}
}
