/*
 * Holds only a UnitCnt int; the class itself carries no unit list.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACONUNIT_GET_ACK
	{
		public int UnitCnt;
	}
}
