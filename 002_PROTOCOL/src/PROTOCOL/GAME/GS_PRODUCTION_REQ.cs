/*
 * Carries one long BIDX, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PRODUCTION_REQ
	{
		public long BIDX;
	}
}
