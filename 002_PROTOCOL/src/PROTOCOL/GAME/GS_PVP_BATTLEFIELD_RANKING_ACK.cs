/*
 * Carries one int num, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BATTLEFIELD_RANKING_ACK
	{
		public int num;
	}
}
