/*
 * Carries one int result and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_PVP_SEASON_INIT_NFY
	{
		public int i32Result;
	}
}
