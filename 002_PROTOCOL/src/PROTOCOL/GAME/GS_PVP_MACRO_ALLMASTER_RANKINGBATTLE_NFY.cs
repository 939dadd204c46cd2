/*
 * Carries only an int result, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_MACRO_ALLMASTER_RANKINGBATTLE_NFY
	{
		public int result;
	}
}
