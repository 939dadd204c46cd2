/*
 * Holds one long buildid, wider than the int buildid in GS_START_MILL_ACK.
 */
namespace PROTOCOL.GAME
{
	public class GS_START_MILL_REQ
	{
		public long buildid;
	}
}
