/*
 * Holds a result code and a long build id.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_STOP_ACK
	{
		public int result;
		public long buildID;
	}
}
