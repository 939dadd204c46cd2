/*
 * Carries one int KInd, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_COMPLETE_REQ
	{
		public int KInd;
	}
}
