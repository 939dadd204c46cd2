/*
 * Holds a long build id and the cash to use.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_CASH_COMPLETE_REQ
	{
		public long buildID;
		public int cash_use;
	}
}
