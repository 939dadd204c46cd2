/*
 * Carries one long BeaconID and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACONUNIT_DEPLOY_REQ
	{
		public long BeaconID;
	}
}
