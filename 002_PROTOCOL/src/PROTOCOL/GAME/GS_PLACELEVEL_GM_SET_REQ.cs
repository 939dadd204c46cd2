/*
 * Carries one int PALACE_LEVEL, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLACELEVEL_GM_SET_REQ
	{
		public int PALACE_LEVEL;
	}
}
