/*
 * Carries one long UIDX, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_HISTORY_GET_REQ
	{
		public long UIDX;
	}
}
