/*
 * Holds only an int Cnt; the class itself carries no history list.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACONUNIT_HISTORY_GET_ACK
	{
		public int Cnt;
	}
}
