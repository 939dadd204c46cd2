/*
 * Returns group index, record count and a bool win flag.
 */
namespace PROTOCOL.GAME
{
	public class GS_HUNT_START_ACK
	{
		public int groupidx;
		public int recordcount;
		public bool isWin;
	}
}
