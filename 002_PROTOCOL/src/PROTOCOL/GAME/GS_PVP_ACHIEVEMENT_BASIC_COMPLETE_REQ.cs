/*
 * Carries one int Kind, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_REQ
	{
		public int Kind;
	}
}
