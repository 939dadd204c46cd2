/*
 * Holds a single long build id.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_RESTART_REQ
	{
		public long buildID;
	}
}
