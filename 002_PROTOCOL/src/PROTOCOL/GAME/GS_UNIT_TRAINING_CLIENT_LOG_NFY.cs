/*
 * Holds a single long build id.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_TRAINING_CLIENT_LOG_NFY
	{
		public long buildID;
	}
}
