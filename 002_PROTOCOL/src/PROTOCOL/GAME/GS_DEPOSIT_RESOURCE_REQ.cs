/*
 * Carries one long buildid, wider than the int buildid in the reply.
 */
namespace PROTOCOL.GAME
{
	public class GS_DEPOSIT_RESOURCE_REQ
	{
		public long buildid;
	}
}
