/*
 * Carries one long plunderid, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_DETAIL_REQ
	{
		public long plunderid;
	}
}
