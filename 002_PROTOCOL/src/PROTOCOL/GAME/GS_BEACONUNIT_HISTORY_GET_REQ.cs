/*
 * Carries one long UID and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACONUNIT_HISTORY_GET_REQ
	{
		public long UID;
	}
}
