/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACONUNIT_DEPLOY_ACK
	{
	}
}
