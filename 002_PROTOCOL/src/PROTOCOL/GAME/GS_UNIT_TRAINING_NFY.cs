/*
 * Holds a training worker count and a training unit count.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_NFY
	{
		public int unitTrainingWorkerNum;
		public int unitTrainingUnitNum;
	}
}
